/*
 * Membership is kept in the hash set and positions are kept in the dictionary, which maps each
 * value to an Element holding the value and its index. Add and Remove update both stores. The
 * RemoveRange and Except overloads turn Elements into values and then run the value-based
 * versions. Intersect, Except and enumeration walk the dictionary, so they follow its order rather
 * than index order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alririo.Collections.Generic
{
    /// <summary>
    /// A set that records each value's position at insertion. The hash set and the dictionary must
    /// always hold the same values. Add gives one past the highest index handed out, so it never
    /// repeats an index still in use.
    /// </summary>
    public class IndexedHashSet<T> : IEnumerable<T>
    {
        /// <summary>
        /// Looked up by value, with the same comparer as hashSet.
        /// </summary>
        private readonly Dictionary<T, Element> elements;
        private readonly HashSet<T> hashSet = new HashSet<T>();
        /// <summary>
        /// Never goes down, so indices of removed values are not reused: add a (0) and b (1),
        /// remove a, add c, and c gets 2.
        /// </summary>
        private int nextIndex;

        public IndexedHashSet(params T[] values)
            : this(values as IEnumerable<T>) { }

        public IndexedHashSet(IEqualityComparer<T> comparer, params T[] values)
            : this(values as IEnumerable<T>, comparer) { }

        public IndexedHashSet(IEnumerable<T> values)
            : this(values, EqualityComparer<T>.Default) { }

        /// <summary>
        /// Indices come from each value's position in the sequence, so three values get 0, 1 and 2
        /// and nextIndex becomes 3. The sequence is read twice, and a repeated value makes the
        /// dictionary's Add throw.
        /// </summary>
        public IndexedHashSet(IEnumerable<T> values, IEqualityComparer<T> comparer)
        {
            this.hashSet = new HashSet<T>(values, comparer);

            this.elements = new Dictionary<T, Element>(comparer);
            this.elements.AddRange(values.Select((v, i) => KeyValuePair.Create(v, new Element(v, i))));
            this.nextIndex = this.elements.Count;
        }

        /// <summary>
        /// Keeps the indices the elements already carry, so gaps remain. nextIndex becomes one past
        /// the highest index (indices 0 and 4 give 5) or 0 for an empty input, because
        /// DefaultIfEmpty supplies 0 for int.
        /// </summary>
        public IndexedHashSet(IEnumerable<Element> elements, IEqualityComparer<T> comparer)
        {
            this.hashSet = new HashSet<T>(elements.Select(e => e.Value), comparer);

            this.elements = new Dictionary<T, Element>(comparer);
            this.elements.AddRange(elements.Select((e, i) => KeyValuePair.Create(e.Value, e)));
            this.nextIndex = this.elements.Values.Select(e => e.Index + 1).DefaultIfEmpty().Max();
        }

        /// <summary>
        /// Throws for a value that is not in the set, as the Dictionary indexer does.
        /// </summary>
        public Element this[T value] =>
            this.elements[value];

        public IEnumerable<Element> Elements =>
            this.elements.Values;

        public IEqualityComparer<T> Comparer =>
            this.elements.Comparer;

        public bool TryGetElement(T value, out Element element) =>
            this.elements.TryGetValue(value, out element);

        public bool Contains(T value) =>
            this.hashSet.Contains(value);

        /// <summary>
        /// Gives -1 for a value that is not in the set.
        /// </summary>
        public int IndexOf(T value) =>
            this.elements.TryGetValue(value, out var element) ? element.Index : -1;

        public bool AddRange(params T[] values) =>
            this.AddRange(values as IEnumerable<T>);

        /// <summary>
        /// Every value is tried, but the result is true only if each one was new; [a, a] adds a
        /// once and returns false.
        /// </summary>
        public bool AddRange(IEnumerable<T> values)
        {
            return values.Aggregate(true, (acc, value) => this.Add(value) ? acc : false);
        }

        /// <summary>
        /// The hash set acts as the gate, so the dictionary gets an entry and nextIndex moves only
        /// for a value that is not yet present.
        /// </summary>
        public bool Add(T value)
        {
            if (this.hashSet.Add(value))
            {
                this.elements.Add(value, new Element(value, this.nextIndex++));
                return true;
            }

            return false;
        }

        /// <summary>
        /// The dictionary entry is removed only after the hash set removal succeeds.
        /// </summary>
        public bool Remove(T value) =>
            this.hashSet.Remove(value) && this.elements.Remove(value);

        /// <summary>
        /// The element is read before removal so the caller still gets its index; false for a value
        /// that is not present.
        /// </summary>
        public bool Remove(T value, out Element element) =>
            this.elements.TryGetValue(value, out element) && this.hashSet.Remove(value) && this.elements.Remove(value);

        /// <summary>
        /// The matching values are copied to an array before the set changes. Their Elements are
        /// then read from the dictionary before each entry is removed. The predicate runs twice per
        /// value, and the result is an empty array when nothing matched.
        /// </summary>
        public Element[] RemoveWhere(Func<T, bool> predicate)
        {
            var removedValues = this.hashSet.Where(predicate).ToArray();
            if (this.hashSet.RemoveWhere(v => predicate(v)) > 0)
                return removedValues.Select(v => this.elements[v]).Do(e => this.elements.Remove(e.Value)).ToArray();
            else
                return new Element[0];
        }

        public Element[] RemoveRange(IEnumerable<Element> elements) =>
            this.RemoveRange(elements.Select(e => e.Value));

        public Element[] RemoveRange(params T[] values) =>
            this.RemoveRange(values as IEnumerable<T>);

        /// <summary>
        /// Only values that were actually present come back, and a value repeated in the input is
        /// removed and returned once.
        /// </summary>
        public Element[] RemoveRange(IEnumerable<T> values) =>
            this.RemoveRangeCore(values).ToArray();

        /// <summary>
        /// Pairs each element of this set with the element that other holds for the same value,
        /// using other's comparer for the lookup.
        /// </summary>
        public ElementPair[] Intersect(IndexedHashSet<T> other) =>
            IntersectCore(this, other).ToArray();

        public Element[] Except(IEnumerable<Element> elements) =>
            this.Except(elements.Select(e => e.Value));

        public Element[] Except(params T[] values) =>
            this.Except(values as IEnumerable<T>);

        /// <summary>
        /// Builds a new array and leaves the set unchanged. The values sequence is scanned once for
        /// each element, using this set's comparer.
        /// </summary>
        public Element[] Except(IEnumerable<T> values) =>
            ExceptCore(this, values).ToArray();

        /// <summary>
        /// Indices are copied as they are, but the clone's next index is recomputed from the
        /// highest one kept: with 0 and 1 left after 2 was removed, the original would hand out 3
        /// and the clone 2.
        /// </summary>
        public IndexedHashSet<T> Clone() =>
            new IndexedHashSet<T>(this.Elements, this.Comparer);

        public IEnumerator<T> GetEnumerator() =>
            this.Elements.Select(e => e.Value).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() =>
            this.GetEnumerator();

        private IEnumerable<Element> RemoveRangeCore(IEnumerable<T> values)
        {
            foreach (var value in values)
            {
                if (this.Remove(value, out var element))
                    yield return element;
            }
        }

        /// <summary>
        /// Lazy; the result follows self's dictionary order.
        /// </summary>
        internal static IEnumerable<ElementPair> IntersectCore(IndexedHashSet<T> self, IndexedHashSet<T> other)
        {
            foreach (var element in self.Elements)
            {
                if (other.TryGetElement(element.Value, out var otherElement))
                    yield return new ElementPair(element, otherElement);
            }
        }

        internal static IEnumerable<Element> ExceptCore(IndexedHashSet<T> self, IEnumerable<T> values)
        {
            foreach (var element in self.Elements)
            {
                if (!values.Contains(element.Value, self.Comparer))
                    yield return element;
            }
        }

        public struct ElementPair : IEquatable<ElementPair>
        {
            public static bool operator ==(ElementPair left, ElementPair right) => left.Equals(right);

            public static bool operator !=(ElementPair left, ElementPair right) => !(left == right);

            public ElementPair(Element left, Element right)
            {
                this.Left = left;
                this.Right = right;
            }

            public Element Left { get; }

            public Element Right { get; }

            public override string ToString() =>
                string.Format("{0}, {1}", this.Left, this.Right);

            public override bool Equals(object obj) =>
                obj is ElementPair other && this.Equals(other);

            public bool Equals(ElementPair other) =>
                this.Left.Equals(other.Left) && this.Right.Equals(other.Right);

            public override int GetHashCode()
            {
                var hashCode = -1051820395;
                hashCode = hashCode * -1521134295 + this.Left.GetHashCode();
                hashCode = hashCode * -1521134295 + this.Right.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Equality uses the default comparer for T and also the index, not the set's comparer, so
        /// the same value at two indices counts as two different Elements.
        /// </summary>
        public struct Element : IEquatable<Element>
        {
            /// <summary>
            /// Lets an Element be used wherever a T is expected.
            /// </summary>
            public static implicit operator T(Element self) => self.Value;

            public static bool operator ==(Element left, Element right) => left.Equals(right);

            public static bool operator !=(Element left, Element right) => !(left == right);

            public Element(T value, int index)
            {
                this.Value = value;
                this.Index = index;
            }

            public T Value { get; }

            public int Index { get; }

            public override string ToString() =>
                string.Format("[{0}] {1}", this.Index, this.Value);

            public override bool Equals(object obj) =>
                obj is Element other && this.Equals(other);

            public bool Equals(Element other) =>
                EqualityComparer<T>.Default.Equals(this.Value, other.Value) &&
                this.Index == other.Index;

            public override int GetHashCode()
            {
                var hashCode = 995152453;
                hashCode = hashCode * -1521134295 + EqualityComparer<T>.Default.GetHashCode(this.Value);
                hashCode = hashCode * -1521134295 + this.Index.GetHashCode();
                return hashCode;
            }
        }
    }
}
