/*
 * Extension methods over IEnumerable<T>: interleaving, slicing and materializing helpers, multiset
 * comparison, key-based matching of two sequences, and string joining. Most return lazy queries
 * built from standard LINQ. IndexOf, SequenceEquivalent, Dispose, CountGreaterThan and ToArrays
 * run at once, and ZipByKey reads both inputs when called because ToLookup is immediate. Several
 * methods read their source more than once, so a source that can be enumerated only once does not
 * fit them.
 */
using Alririo.Collections.Generic;
#pragma warning disable CS0618

namespace Alririo.Linq
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Reactive.Disposables;
	using System.Threading;
	using Collections;

	public static class AlririoCore_LinqExtensions
	{
		[SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
		public static IEnumerable<T> ThrowIfCanceled<T>(this IEnumerable<T> self, CancellationToken cancellationToken)
		{
			// The callback ignores the element and throws once the token is canceled.
			return self.Do(_ => cancellationToken.ThrowIfCancellationRequested());
		}

        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration"),SuppressMessage("ReSharper","ConvertClosureToMethodGroup")]
        public static IEnumerable<T> Join<T>(this IEnumerable<T> self, T separator)
        {
            // Example: {1,2,3} with separator 0 gives 2,3 after Skip, each prefixed by the
            // separator (0,2,0,3), then 1 in front: 1,0,2,0,3. An empty source is returned as is.
            // Any, Skip and First each read self separately.
            return self.Any()
                ? self.Skip(1)
                    .SelectMany(x => EnumerableEx.StartWith(EnumerableEx.Return(x), separator))
                    .StartWith(self.First())
                : self;
        }

        public static IEnumerable<KeyValuePair<TKey, TValue>> ToKeyValuePair<TKey, TValue>(this IEnumerable<TValue> self, Func<TValue, TKey> keySelector)
		{
			// keySelector runs lazily for each element, and duplicate keys are kept.
			return self.Select(value => new KeyValuePair<TKey, TValue>(keySelector(value), value));
		}

		public static IEnumerable<KeyValuePair<TKey, TResult>> ToKeyValuePair<TKey, TValue, TResult>(this IEnumerable<TValue> self, Func<TValue, TKey> keySelector, Func<TValue, TResult> resultSelector)
		{
			return self.Select(value => new KeyValuePair<TKey, TResult>(keySelector(value), resultSelector(value)));
		}

		public static IEnumerable<T> EndWith<T>(this IEnumerable<T> self, params T[] others)
		{
			return self.Concat(others);
		}

        public static IEnumerable<T> TakeWhileInclusive<T>(this IEnumerable<T> self, Func<T, bool> predicate)
        {
            if (self != null)
            {
                predicate = predicate ?? (s => true);
                // Each element is yielded before the predicate is tested, so the first failing one
                // is included: {1,2,3,4} with x < 3 gives 1,2,3. A null source yields nothing and
                // a null predicate keeps everything.
                foreach (var current in self)
                {
                    yield return current;
                    if (!predicate(current))
                    {
                        break;
                    }
                }
            }
        }

        public static IEnumerable<T> NonNull<T>(this IEnumerable<T> self)
        {
            return self.Where(x => x != null);
        }

        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
        public static IEnumerable<T> SkipLastWhile<T>(this IEnumerable<T> tokens, Func<T, bool> predicate)
        {
            // Reverse buffers the whole sequence; example: {1,2,0,0} with x == 0 gives {1,2}.
            return tokens.Reverse().SkipWhile(predicate).Reverse();
        }

        public static T[] ToArraySlim<T>(this IEnumerable<T> self)
        {
            // An array, or a list in ToListSlim, is returned as the same instance rather than
            // copied, so changes made through the result reach the source.
            return self as T[] ?? self.ToArray();
        }

        public static List<T> ToListSlim<T>(this IEnumerable<T> self)
        {
            return self as List<T> ?? self.ToList();
        }

        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
		public static int IndexOf<T>(this IEnumerable<T> self, T element)
		{
			return self.IndexOf(element, EqualityComparer<T>.Default);
		}

		public static int IndexOf<T>(this IEnumerable<T> self, T element, IEqualityComparer<T> comparer)
		{
			// Gives the zero-based position of the first match found by scanning, or -1 when
			// nothing matches.
			int index = 0;
			foreach (T s in self)
			{
				if (comparer.Equals(s, element))
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		public static bool SequenceEquivalent<T>(this IEnumerable<T> self, params T[] other)
		{
			return self.SequenceEquivalent(other.AsEnumerable<T>());
		}

		public static bool SequenceEquivalent<T>(this IEnumerable<T> self, IEqualityComparer<T> comparer, params T[] other)
		{
			return self.SequenceEquivalent(other.AsEnumerable<T>(), comparer);
		}

		public static bool SequenceEquivalent<T>(this IEnumerable<T> self, IEnumerable<T> other)
		{
			return self.SequenceEquivalent(other, EqualityComparer<T>.Default);
		}

		[SuppressMessage("ReSharper", "PossibleMultipleEnumeration"), SuppressMessage("ReSharper", "LoopCanBeConvertedToQuery")]
		[SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
		public static bool SequenceEquivalent<T>(this IEnumerable<T> self, IEnumerable<T> other, IEqualityComparer<T> comparer)
		{
			// Multiset equality: the count of each element must match, and order is ignored.
			// Example: {1,1,2} against {1,2,1} leaves counts 0,0 and gives true; against {1,2,2}
			// it leaves 1 and -1 and gives false. A null element fails as a dictionary key.
			Dictionary<T, int> counters = new Dictionary<T, int>(comparer);

			foreach (T i in self)
			{
				if (counters.ContainsKey(i))
				{
					counters[i]++;
				}
				else
				{
					counters.Add(i, 1);
				}
			}
			foreach (T j in other)
			{
				if (counters.ContainsKey(j))
				{
					counters[j]--;
				}
				else
				{
					// An element of other that was never seen in self ends the check early.
					return false;
				}
			}
			return counters.Values.All(counter => counter == 0);
		}

		public static IEnumerable<T> Concat<T>(this IEnumerable<T> self, params T[] values)
		{
			return self.Concat(values.AsEnumerable<T>());
		}

		public static String Concat(this IEnumerable<string> self)
		{
			return string.Concat(self);
		}

		public static string Join(this IEnumerable<string> self, string separator)
		{
			return string.Join(separator, self);
		}

		[SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
		public static string QuoteAndJoin(this IEnumerable<string> args, string separator = " ")
		{
			// Each argument goes through QuoteIfContainsWhiteSpace before the join; the separator
			// defaults to a single space.
			return args.Select(arg => arg.QuoteIfContainsWhiteSpace()).Join(separator);
		}

		[Obsolete("Use self.Select(map).NonNull() instead")]
		public static IEnumerable<T2> SelectNotNull<T1,T2>(this IEnumerable<T1> self, Func<T1,T2> map)
		{
			return self.Select(map).Where(x => x != null);
		}

		[SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
		public static IEnumerable<T> Flatten<T>(this IEnumerable<IEnumerable<T>> self)
		{
			return self.SelectMany(a => a);
		}

		[SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
		public static void Dispose(this IEnumerable<IDisposable> self)
		{
			// Items are disposed in order; an exception from one stops the loop, so later items
			// are not disposed.
			foreach (var d in self)
			{
				d.Dispose();
			}
		}

		[SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
		public static IEnumerable<T> Except<T, TKey>(this IEnumerable<T> self, IEnumerable<T> except, Func<T, TKey> keySelector)
		{
			return self.Except(except, AnonymousEqualityComparer.Create(keySelector));
		}

		[SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
		public static IEnumerable<T> Except<T, TKey>(this IEnumerable<T> self, IEnumerable<T> except, Func<T, TKey> keySelector, IEqualityComparer<TKey> comparer)
		{
			return self.Except(except, AnonymousEqualityComparer.Create(keySelector, comparer));
		}

		public static bool Contains<T, TKey>(this IEnumerable<T> self, T value, Func<T, TKey> keySelector)
		{
			return self.Contains(value, AnonymousEqualityComparer.Create(keySelector));
		}

		public static bool Contains<T, TKey>(this IEnumerable<T> self, T value, Func<T, TKey> keySelector, IEqualityComparer<TKey> comparer)
		{
			return self.Contains(value, AnonymousEqualityComparer.Create(keySelector, comparer));
		}

		public static LinkedList<T> ToLinkedList<T>(this IEnumerable<T> self)
		{
			return new LinkedList<T>(self);
		}

		// Example:
		//    var test = new [] {1,2,3}.If(condition, x => x.Prepend(0), x => x.Prepend(-1));
		//		var test = new [] {1,2,3}.If(condition, x => x.Prepend(0));
		public static IEnumerable<T> If<T>(this IEnumerable<T> self, bool condition, Func<IEnumerable<T>, IEnumerable<T>> thenSelector)
		{
			return self.If<T, T>(condition, thenSelector, x => x);
		}

		public static IEnumerable<R> If<T, R>(this IEnumerable<T> self, bool condition, Func<IEnumerable<T>, IEnumerable<R>> thenSelector, Func<IEnumerable<T>, IEnumerable<R>> elseSelector)
		{
			// Only the selected function is called; the other is never evaluated.
			return condition ? thenSelector(self) : elseSelector(self);
		}

		/// <summary>
		/// Yields items of second that are new by key or differ from their first-sequence match by
		/// default equality. Keys only in first are dropped; the keys are looked up, as the default
		/// that ZipByKey leaves is no null for a value type.
		/// </summary>
		[SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
		public static IEnumerable<T> GetChanges<T, K>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, K> keySelector)
		{
			var firstKeys = new HashSet<K>(first.Select(keySelector));
			var secondKeys = new HashSet<K>(second.Select(keySelector));
			// Example, keyed by an id: first {(1,a),(2,b)} and second {(2,c),(3,d)} give (2,c)
			// because it differs and (3,d) because it is new, while key 1 is dropped. NonNull then
			// removes results whose current is null.
			return (from a in first.ZipByKey(second, value => keySelector(value))
					where secondKeys.Contains(a.key) && (!firstKeys.Contains(a.key) || !EqualityComparer<T>.Default.Equals(a.previous, a.current))
					select a.current).NonNull();
		}

		[SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
		[SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
		[SuppressMessage("ReSharper", "PossibleInvalidCastExceptionInForeachLoop")] // Resharper can't see that *IGrouping<K,(K key, T previous, T current)>* "implements" *IEnumerable<(K key, T previous, T current)>*
		public static IEnumerable<(K key, T previous, T current)> ZipByKey<T, K>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, K> keySelector)
		{
			var firstTransformed = first.Select(item => (key: keySelector(item), previous: item, current: default(T)));
			var secondTransformed = second.Select(item => (key: keySelector(item), previous: default(T), current: item));
			// Both sequences go into one lookup, with first's tuples before second's within each
			// key. Aggregate keeps the first tuple's previous and the last tuple's current. A key
			// in both gives (k, old, new); only in first, (k, old, default); only in second, (k,
			// default, new). If a key repeats in second, its last item wins.
			return firstTransformed.Concat(secondTransformed).ToLookup(a => a.key)
				.Select(g => g
					.Aggregate((a, b) => (key: a.key, previous: a.previous, current: b.current )));
		}

		public static bool CountGreaterThan<T>(this IEnumerable<T> self, int value)
		{
			// Reads at most value + 1 elements; Skip treats a negative value as zero, so any
			// non-empty source gives true.
			return self.Skip(value).Any();
		}

		public static T[][] ToArrays<T>(this IEnumerable<IEnumerable<T>> self)
		{
			return self.Select(inner => inner.ToArray()).ToArray();
		}
	}
}
