/*
 * Indexer<T> is a value-type accessor bound to one slot of an IList<T>; each read or write of
 * Value goes to list[index], so it sees later changes to that slot.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Alririo.Collections
{
    public static class Indexer
    {
        public static Indexer<T> Create<T>(IList<T> list, int index) => new Indexer<T>(list, index);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct Indexer<T> : IAccessor<T>
    {
        private readonly IList<T> list;
        private readonly int index;

        public Indexer(IList<T> list, int index)
        {
            this.list = list;
            this.index = index;
        }

        public T Value
        {
            get
            {
                // Nothing checks bounds here; an index outside the list at access time makes the
                // list's own indexer throw.
                return this.list[this.index];
            }
            set
            {
                this.list[this.index] = value;
            }
        }
    }
}
