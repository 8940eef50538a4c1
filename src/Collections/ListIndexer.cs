/*
 * Exposes each position of a wrapped list as an IAccessor<T>, so enumeration yields read/write
 * handles to the slots rather than their values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alririo.Collections
{
    public static class ListIndexer
    {
        public static ListIndexer<T> Create<T>(IList<T> list) => new ListIndexer<T>(list);
    }

    public class ListIndexer<T> : IEnumerable<IAccessor<T>>
    {
        public ListIndexer() : this(new List<T>()) { }
        public ListIndexer(IList<T> items) => List = items;

        public IList<T> List { get; }
        public IEnumerator<IAccessor<T>> GetEnumerator() => this.GetIndexers().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// The accessors are built into an array once, when enumeration starts, so items appended
        /// later are not enumerated, and after removals an accessor's index can lie past the end.
        /// </summary>
        private IEnumerable<IAccessor<T>> GetIndexers() => List.Select((_, index) => (IAccessor<T>)new Indexer<T>(List, index)).ToArray();
    }
}
