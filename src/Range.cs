using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Alririo
{
	/// <summary>
	/// Diese Extensions erleichtern den Umgang mit Ranges 
	/// </summary>
	public static class Range
	{
		#region interfaces

		/// <summary>
		/// Enthält die gemeinsamen Interface die alle konkreten Range-Typen implementieren müssen.
		/// Es ist nicht zwingend vorgesehen das andere Klassen außerhalb von RangeExtension dieses
		/// Interface implementieren.
		/// </summary>
		private interface IRangeElement : IRange
		{
		} // interface IRangeElement

		/// <summary>
		/// Alle Ranges, die sich als Folge von Items aufzählen lassen, implementieren IRangeRegular
		/// </summary>
		private interface IRangeRegular : IEnumerable<IRangeItem>
		{
		} // interface IRangeRegular

		/// <summary>
		/// Alle Range-Elemente die keine Sets sind, sondern genau einen Bereich beschreiben,
		/// implemtieren IRangeItem.
		/// </summary>
		private interface IRangeItem : IRangeElement, IRangeRegular
		{
			#region members

			/// <summary>
			/// Im Kern ist der Range eine Liste von Items. Jedes Item beschreibt ein Intervall.
			/// Der Method fügt die beiden Items zu einer Liste undwenn möglich zusammen. Die zusätzliche Item kann
			/// ebenso gemerget in der Liste enthalten sein. 
			/// </summary>
			/// <param name="other"></param>
			/// <returns>One merged item, or both items when they can not be merged</returns>
			IEnumerable<IRangeElement> AddItem(IRangeItem other);

			/// <summary>
			/// Im Kern ist der Range eine Liste von Items. Jedes Item beschreibt ein Intervall.
			/// Der Method entfernt das übergebene Item aus dem aktuellen Item.
			/// </summary>
			/// <param name="other"></param>
			/// <returns>The parts of this item that remain after removing "other"</returns>
			IEnumerable<IRangeElement> SubtractItem(IRangeItem other);

			/// <summary>
			/// Durch die Klasse werden zwei Items miteiannder verglichen wobei nur Schnittmengen
			/// also kein merge durch die Method durchgeführt wird.
			/// </summary>
			/// <param name="other"></param>
			/// <returns></returns>
			IRangeElement IntersectItem(IRangeItem other);
			#endregion members
		} // interface IRangeItem

		/// <summary>
		/// Wird von den Sonderelementen (leer, unendlich) implementiert, die Add und Intersect
		/// selbst auflösen.
		/// </summary>
		private interface IRangeSingular
		{
		} // interface

		#endregion interfaces

		#region constants
		/// <summary>
		/// Range, der alle Werte enthält.
		/// </summary>
		public static IRange Infinity
		{
			get { return infinity; }
		} // Infinity

		/// <summary>
		/// EmptyRange ist dei Maximum-Untermenge, da jeder Range, der einen Range in sich enthält
		/// automatisch auch EmptyRange enthält.
		/// </summary>
		public static IRange Empty
		{
			get { return empty; }
		} // EmptyRange

		#endregion constants

		#region public functions

		/// <summary>
		/// Parse range from value. 
		/// Supported formats:
		/// 1) null string as wildcard (null)
		/// 2) infinite range as empty or whitespace string
		/// 3) comma separated list of ranges "begin..end" or single values
		/// </summary>
		public static IRange Parse(string value)
		{
			// Null and blank input mean different things: null is the wildcard, while an empty or
			// whitespace string covers every value.
			if (value == null)
				return null;

			if (string.IsNullOrWhiteSpace(value))
				return Infinity;

			var valueItems = value.Trim().Split(',');
			// Only a comma list goes through merging; a single element is returned as parsed, so
			// "5..5" becomes Empty and an unparsable number throws FormatException from int.Parse.
			return valueItems.Length > 1
				? ParseElements(valueItems).MergeElements()
				: ParseElement(valueItems[0]);
		} // func Parse

		/// <summary>
		/// Erzeugt einen neuen Range.
		/// </summary>
		/// <param name="value">Lowest value of the range.</param>
		/// <returns>Range containing the value</returns>
		public static IRange Create(Inty value)
		{
			// A single value normally becomes Degenerated, but MaxValue + 1 cannot be stored as
			// End, so the value is kept as a range open to the right.
			return value.IsInfinity
				? throw new ArgumentOutOfRangeException()
				: (value == Inty.MaxValue ? new LeftBounded(value) as IRange : new Degenerated(value));
		} // func Create

		/// <summary>
		/// Erzeugt aus einem Bereich, ggf. auch ein EmptyRange.
		/// </summary>
		/// <returns>A Range [begin, end) or EmptyRange when begin == end</returns>
		/// <exception cref="ArgumentOutOfRangeException">When end is lower than begin</exception>
		public static IRange Create(Inty begin, Inty end)
		{
			return CreateElement(begin, end);
		} // func Create

		/// <summary>
		/// One or more elements to be joined to a single range
		/// </summary>
		/// <param name="ranges"></param>
		/// <returns>A range containing every item of the parameters</returns>
		public static IRange Create(params IRange[] ranges)
		{
			return ranges.AsEnumerable().MergeRanges();
		} // func Create

		/// <summary>
		/// Creates the union set of the given ranges.
		/// </summary>
		/// <param name="ranges">Sequence of ranges</param>
		/// <returns>Range created</returns>
		public static IRange Create(this IEnumerable<IRange> ranges)
		{
			return ranges.MergeRanges();
		} // func Create

		/// <summary>
		/// Builds the cut set of the given ranges.
		/// </summary>
		/// <param name="ranges">Sequence of ranges</param>
		/// <returns>Range created</returns>
		public static IRange Intersect(this IEnumerable<IRange> ranges)
		{
			// No ranges give Empty; one range is returned unchanged; otherwise the first is
			// intersected with the cut set of the rest.
			var range = ranges.FirstOrDefault();
			if (range == null)
				return Empty;

			var other = ranges.Skip(1);
			return other.Any()
				? range.Intersect(Intersect(other))
				: range;
		} // func Intersect

		/// <summary>
		/// Gets whether the range does not contain any values.
		/// </summary>
		/// <param name="value">Range to test</param>
		/// <returns>True if the range is empty</returns>
		public static bool IsEmpty(this IRange value)
		{
			return Empty == value;
		} // func IsEmpty

		/// <summary>
		/// Gets whether the range covers the range of possible values.
		/// </summary>
		/// <param name="value">Range to test</param>
		/// <returns>True if the range covers the entire range of possible values</returns>
		public static bool IsInfinite(this IRange value)
		{
			return Infinity == value;
		} // func IsInfinite

		/// <summary>
		/// Gets whether the range is null, that means a wildcard
		/// </summary>
		/// <param name="value">Range to test</param>
		/// <returns>True if the range is null</returns>
		public static bool IsWildcard(this IRange value)
		{
			return null == value;
		} // func IsWildcard

		/// <summary>
		/// Gets whether the range is a bounded one, that means the begin and the end is not infinity and nt empty
		/// </summary>
		/// <param name="value">Range to test</param>
		/// <returns>True if the range is bounded</returns>
		public static bool IsBounded(this IRange value)
		{
			return value is Bounded;
		} // func IsBounded

		/// <summary>
		/// Gets whether the range is left bounded
		/// </summary>
		/// <param name="value">Range to test</param>
		/// <returns>True if the range is left bounded</returns>
		public static bool IsLeftBounded(this IRange value)
		{
			return value is LeftBounded;
		} // func IsLeftBounded

		/// <summary>
		/// Gets whether the range is right bounded
		/// </summary>
		/// <param name="value">Range to test</param>
		/// <returns>True if the range is right bounded</returns>
		public static bool IsRightBounded(this IRange value)
		{
			return value is RightBounded;
		} // func IsRightBounded

		/// <summary>
		/// Gets whether the range is a degenerated one, that means it hold onyl a single value
		/// </summary>
		/// <param name="value">Range to test</param>
		/// <returns>True if the range is degenerated</returns>
		public static bool IsDegenerated(this IRange value)
		{
			return value is Degenerated;
		} // func IsDegenerated

		/// <summary>
		/// Gets whether the range is a set, that means it has two ore more sub ranges
		/// </summary>
		/// <param name="value">Range to test</param>
		/// <returns>True if the range is set</returns>
		public static bool IsSet(this IRange value)
		{
			return value is Set;
		} // func IsSet

		/// <summary>
		/// Gets the string representing of the given range
		/// </summary>
		/// <param name="value">Range to string</param>
		/// <returns>A string representing the range</returns>
		public static string ToStringSafe(this IRange value)
		{
			return value == null
				? "*"
				: value.ToString();
		} // func ToStringSafe

		/// <summary>
		/// Gets the hash code of the given range
		/// </summary>
		/// <param name="value">Range</param>
		/// <returns>Hach code</returns>
		public static int GetHashCodeSafe(this IRange value)
		{
			return value == null
				? 0
				: value.GetHashCode();
		} // func GetHashCodeSafe

		#endregion public functions

		#region helper functions

		/// <summary>
		/// Items are half-open [begin, end), so begin == end means nothing is covered and yields
		/// the shared empty instance; an infinite begin equal to an infinite end is rejected
		/// instead.
		/// </summary>
		private static IRangeElement CreateElement(Inty begin, Inty end)
		{
			if (end < begin)
				throw new ArgumentOutOfRangeException("end should be >= begin");
			if (begin == end)
			{
				if (begin.IsInfinity)
					throw new ArgumentOutOfRangeException();
				return empty;
			}

			if (begin.IsNegativeInfinity)
				return end.IsPositiveInfinity
					? infinity
					: new RightBounded(end);

			if (end.IsPositiveInfinity)
				return new LeftBounded(begin);

			// A width of exactly one collapses to Degenerated, e.g. (5, 6) becomes "5"; Bounded
			// therefore always spans at least two values, which its constructor enforces.
			return begin == end - 1
				? new Degenerated(begin)
				: new Bounded(begin, end);
		} // proc CreateElement

		private static IRangeElement[] ParseElements(string[] valueItems)
		{
			return valueItems.Select(valueItem => ParseElement(valueItem)).NonNull().ToArray();
		} // func ParseElements

		private static IRangeElement ParseElement(string value)
		{
			value = value.Trim();
			if (string.IsNullOrEmpty(value))
				return null;

			// Only the first two parts are read; anything after a second ".." is ignored, e.g.
			// "1..5..9" is read as 1..5.
			var rangeItems = value.Split(new[] { ".." }, StringSplitOptions.None);
			if (rangeItems.Length > 1)
			{
				int? minValue = ParseValue(rangeItems[0]);
				int? maxValue = ParseValue(rangeItems[1]);

				// An empty side of "..", as in "..10" or "3..", stands for the matching infinity,
				// so "..10" becomes RightBounded and ".." becomes Infinity.
				Inty begin = minValue == null ? Inty.NegativeInfinity : new Inty(minValue.Value);
				Inty end = maxValue == null ? Inty.PositiveInfinity : new Inty(maxValue.Value);
				return CreateElement(begin, end);
			}
			else
			{
				// A lone value is read as a plain int, so a single number can never be infinite
				// here.
				return new Degenerated(int.Parse(rangeItems[0].Trim()));
			}
		} // func ParseElement

		private static int? ParseValue(string value)
		{
			value = value.Trim();
			return String.IsNullOrEmpty(value)
				? default(int?)
				: int.Parse(value);
		} // func ParseValue

		private static IEnumerable<IRange> NonEmpty(this IEnumerable<IRange> source)
		{
			return source.Where(item => !IsEmpty(item));
		} // func NonEmpty

		private static IEnumerable<IRangeItem> NonEmpty(this IEnumerable<IRangeElement> source)
		{
			return source.Where(item => !IsEmpty(item)).Cast<IRangeItem>();
		} // func NonEmpty

		private static IEnumerable<IRangeElement> NonNull(this IEnumerable<IRangeElement> source)
		{
			return source.Where(item => item != null);
		} // func NonNull

		private static IRange ToRange(this IRangeElement[] elements)
		{
			return elements.Length == 0
				? Empty
				: elements.Length == 1
					? (IRange)elements[0]
					: new Set(elements.Cast<IRangeItem>().ToArray());
		} // func ToRange

		/// <summary>
		/// Empty inputs are dropped first, and Infinity absorbs everything, so only regular items
		/// go on to merging.
		/// </summary>
		private static IRange MergeRanges(this IEnumerable<IRange> ranges)
		{
			ranges = ranges.NonEmpty();
			if (!ranges.Any())
				return Empty;

			if (ranges.Contains(Infinity))
				return Infinity;

			return ranges.Cast<IRangeRegular>()
				.SelectMany(range => range)
				.MergeItems();
		} // func MergeRanges

		private static IRange MergeElements(this IEnumerable<IRangeElement> elements)
		{
			var items = elements.NonEmpty();
			return items.Contains(Infinity)
				? Infinity
				: items.MergeItems();
		} // func MergeElements

		private static IRange MergeItems(this IEnumerable<IRangeItem> items)
		{
			return MergeItemsArray(items.ToArray()).ToRange();
		} // func MergeItems

		/// <summary>
		/// Pairwise merge in place: when two items collapse into one, slot i is cleared and the
		/// result moves into slot j, so later pairs compare with the grown item. Example: [1..3),
		/// [3..5), [4..8) gives null, null, [1..8).
		/// </summary>
		private static IRangeElement[] MergeItemsArray(this IRangeItem[] items)
		{
			// # of merged items
			var mergedItems = 0;

			for (var i = 0; i < items.Length - 1; i++)
			{
				var thisRange = items[i];
				if (thisRange != null)
				{
					for (var j = i + 1; j < items.Length; j++)
					{
						var otherRange = items[j];
						if (otherRange != null)
						{
							var newItems = thisRange.AddItem(otherRange).ToArray();
							if (newItems.Length == 1)
							{
								var item = newItems[0];
								// Once a merge reaches the whole value range nothing else can
								// widen it, so the result is returned at once.
								if (IsInfinite(item))
									return newItems;

								items[i] = null;
								items[j] = item as IRangeItem;
								mergedItems++;
							}
						}
					} // for j
				}
			} // for i

			// Cleared slots are only filtered out when a merge happened; with no merges the input
			// array is returned unchanged.
			return mergedItems == 0
				? items
				: items.NonNull().ToArray();
		} // func MergeItemsArray

		private static IEnumerable<IRangeElement> IntersectItems(this IRangeItem source, IEnumerable<IRangeItem> items)
		{
			return items.Select(item => source.IntersectItem(item)).NonNull();
		} // func IntersectItems

		/// <summary>
		/// Subtracts the first item, then recursively subtracts the rest from each remaining piece,
		/// so one item can split into several.
		/// </summary>
		private static IEnumerable<IRangeElement> SubtractItems(this IRangeItem source, IEnumerable<IRangeItem> items)
		{
			if (items.Any())
			{
				var newItems = source.SubtractItem(items.First()).NonEmpty().ToArray();
				foreach (var tmp in newItems.SelectMany(item => item.SubtractItems(items.Skip(1))))
					yield return tmp;
			}
			else
				yield return source;
		}// func SubstractItems

		#endregion helper functions

		#region internal classes

		private abstract class Item : IRangeItem
		{
			public abstract Inty Begin { get; }

			public abstract Inty End { get; }

			public virtual Inty ToInt()
			{
				throw new NotSupportedException();
			} // func ToInt

			public virtual bool Contains(int value)
			{
				return Begin <= value && value < End;
			} // func Contains

			public virtual IRange Add(IRange other)
			{
				return other is IRangeSingular
					? other.Add(this)
					: Enumerable.Concat(this, other as IRangeRegular).MergeItems();
			} // func Add

			public virtual IRange Intersect(IRange other)
			{
				return other is IRangeSingular
					? other.Intersect(this)
					: IntersectItems(this, other as IRangeRegular).MergeElements();
			} // func Intersect

			public virtual IRange Subtract(IRange other)
			{
				if (Equals(other) || IsInfinite(other))
					return Empty;

				return IsEmpty(other)
					? this
					: SubtractItems(this, other as IRangeRegular).ToArray().ToRange();
			} // func Subtract

			/// <summary>
			/// Sets are compared through their largest item; Empty is below everything.
			/// </summary>
			public int CompareTo(IRange other)
			{
				if (Equals(other))
					return 0;

				if (IsEmpty(other))
					return 1;
				
				if (IsSet(other))
				{
					other = (other as Set).Max();
					return CompareTo(other);
				}
				else
				{
					return CompareItem(other as IRangeItem);
				}
			} // func CompareTo

			public override string ToString()
			{
				return string.Format("[{0}..{1})", Begin, End);
			} //proc ToString

			public override int GetHashCode()
			{
				unchecked
				{
					return Begin.GetHashCode() ^ End.GetHashCode();
				}
			} // func GetHashCode

			public sealed override bool Equals(object obj)
			{
				return Equals(obj as IRange);
			} // func Equals

			public virtual bool Equals(IRange other)
			{
				if (other == null)
					return false;

				// Empty and Set decide equality themselves, so the comparison is delegated to keep
				// it symmetric.
				if (IsEmpty(other) || IsSet(other))
					return other.Equals(this);

				return (Begin == other.Begin) && (End == other.End);
			} // func Equals

			public IEnumerable<IRangeElement> AddItem(IRangeItem other)
			{
				// Items that only touch are merged too, because the test is strict: [1..3) and
				// [3..5) give [1..5).
				if (other.Begin > End || Begin > other.End)
				{
					yield return this;
					yield return other;
				}
				else
				{
					int min = Math.Min(Begin, other.Begin);
					int max = Math.Max(End, other.End);
					yield return CreateElement(min, max);
				}
			} // func AddItem

			public IRangeElement IntersectItem(IRangeItem other)
			{
				if (other.Begin < End && Begin < other.End)
				{
					int min = Math.Max(Begin, other.Begin);
					int max = Math.Min(End, other.End);
					return CreateElement(min, max);
				}
				return null;
			} // func IntersectItem

			public IEnumerable<IRangeElement> SubtractItem(IRangeItem other)
			{
				// Cases: no overlap keeps this item; a cut strictly inside leaves two pieces; a
				// cut at the right end or at the left end leaves one piece; a fully covering cut
				// yields nothing.
				if (other.Begin >= End || Begin >= other.End)
				{
					yield return this;
				}
				else if (other.Begin > Begin)
				{
					if (other.End < End)
					{
						yield return CreateElement(Begin, other.Begin);
						yield return CreateElement(other.End, End);
					}
					else
					{
						yield return CreateElement(Math.Min(Begin, other.Begin), other.Begin);
					}
				}
				else if (other.End < End)
				{
					yield return CreateElement(Math.Max(Begin, other.End), End);
				}
			} // func SubtractItem

			public IEnumerator<IRangeItem> GetEnumerator()
			{
				return AsEnumerable().GetEnumerator();
			} // func GetEnumerator

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			} // func GetEnumerator

			private IEnumerable<IRangeItem> AsEnumerable()
			{
				yield return this;
			} // func GetEnumerator

			/// <summary>
			/// Orders by End first and Begin second, e.g. [1..5) &lt; [3..5) &lt; [0..6).
			/// </summary>
			private int CompareItem(IRangeItem other)
			{
				if (End > other.End)
				{
					return 1;
				}
				else if (End == other.End)
				{
					if (Begin > other.Begin)
					{
						return 1;
					}
					else if (Begin == other.Begin)
					{
						return 0;
					}
				}
				return -1;
			} // func CompareItem
		} // class Item

		private sealed class LeftBounded : Item
		{
			public LeftBounded(Inty begin)
			{
				if (begin.IsInfinity)
					throw new ArgumentOutOfRangeException();

				Begin = begin;
			}  // ctor

			public override Inty Begin { get; }

			public override Inty End
			{
				get { return Inty.PositiveInfinity; }
			} // proc End

			public override bool Contains(int value)
			{
				return value >= Begin;
			} // func Contains

			public override string ToString()
			{
				return string.Format("[{0}..oo)", Begin);
			} // proc ToString

			public override int GetHashCode()
			{
				unchecked
				{
					return Begin.GetHashCode();
				}
			} // func GetHashCode

			public override bool Equals(IRange other)
			{
				if (!(other is LeftBounded val))
					return false;

				return Begin == val.Begin;
			} // func Equals
		} // class LeftBounded

		private sealed class RightBounded : Item
		{
			public RightBounded(Inty end)
			{
				if (end.IsInfinity)
					throw new ArgumentOutOfRangeException();

				End = end;
			}  // ctor

			public override Inty Begin
			{
				get { return Inty.NegativeInfinity; }
			} // proc Begin

			public override Inty End { get; }

			public override bool Contains(int value)
			{
				return value < End;
			} // func Contains

			public override string ToString()
			{
				return string.Format("(-oo..{0})", End);
			} // proc ToString

			public override int GetHashCode()
			{
				unchecked
				{
					return End.GetHashCode();
				}
			} // func GetHashCode

			public override bool Equals(IRange other)
			{
				if (!(other is RightBounded val))
					return false;

				return End == val.End;
			} // func Equals
		} // class RightBounded

		private sealed class Bounded : Item
		{
			public Bounded(Inty begin, Inty end)
			{
				if (begin.IsInfinity || end.IsInfinity || end <= begin + 1)
					throw new ArgumentOutOfRangeException();

				Begin = begin;
				End = end;
			}  // ctor

			public override Inty Begin { get; }

			public override Inty End { get; }
		} // class Bounded

		private sealed class Degenerated : Item
		{
			private readonly Inty value;
			public Degenerated(Inty value)
			{
				this.value = value.IsInfinity
					? throw new ArgumentOutOfRangeException()
					: value;
			}  // ctor

			public override Inty Begin
			{
				get { return value; }
			} // proc Begin

			public override Inty End
			{
				get { return value + 1; }
			} // proc End

			public override Inty ToInt()
			{
				return value;
			} // func ToInt

			public override bool Contains(int value)
			{
				return this.value == value;
			} // func Contains

			public override string ToString()
			{
				return value.ToString();
			} // proc ToString

			public override int GetHashCode()
			{
				unchecked
				{
					return value.GetHashCode();
				}
			} // func GetHashCode

			public override bool Equals(IRange other)
			{
				return other is Degenerated val && value == val.value;
			} // func Equals
		} // class Degenerated

		/// <summary>
		/// Add and Intersect are resolved here through IRangeSingular, so callers pass Infinity on
		/// instead of enumerating it.
		/// </summary>
		private sealed class InfinityRange : Item, IRangeSingular
		{
			public override Inty Begin
			{
				get { return Inty.NegativeInfinity; }
			} // proc Begin

			public override Inty End
			{
				get { return Inty.PositiveInfinity; }
			} // proc End

			public override Inty ToInt()
			{
				throw new NotSupportedException();
			} // func ToInt

			public override bool Contains(int value)
			{
				return true;
			} // func Contains

			public override IRange Add(IRange other)
			{
				return this;
			} // func Add

			public override IRange Intersect(IRange other)
			{
				return other;
			} // func Intersect

			public override string ToString()
			{
				return "(-oo, oo)";
			} // proc ToString
		} // class InfinityRange

		/// <summary>
		/// EmptyRange only exists as the single shared instance, so equality is by reference and
		/// IsEmpty can use ==.
		/// </summary>
		private sealed class EmptyRange : IRangeElement, IRangeSingular
		{
			public Inty Begin
			{
				get { throw new NotSupportedException(); }
			} // func Begin

			public Inty End
			{
				get { throw new NotSupportedException(); }
			} // func End

			public Inty ToInt()
			{
				throw new NotSupportedException();
			} // func ToInt

			public bool Contains(int value)
			{
				return false;
			} // func Contains

			public IRange Add(IRange other)
			{
				return other;
			} // func Add

			public IRange Intersect(IRange other)
			{
				return this;
			} // func Intersect

			public IRange Subtract(IRange other)
			{
				return this;
			} // func Subtract

			public int CompareTo(IRange other)
			{
				return Equals(other) ? 0 : -1;
			} // func CompareTo

			public override string ToString()
			{
				return "{}";
			} // proc ToString

			public override int GetHashCode()
			{
				unchecked
				{
					return 0;
				}
			} // func GetHashCode

			public sealed override bool Equals(object obj)
			{
				return Equals(obj as IRange);
			} // func Equals

			public bool Equals(IRange other)
			{
				return ReferenceEquals(this, other);
			} // func Equals
		} // class EmptyRange

		private class Set : IRange, IRangeRegular
		{
			private readonly IRangeItem[] items;
			
			public Set(IRangeItem[] items)
			{
				this.items = items;
			} // ctor

			public Inty Begin
			{
				get { throw new InvalidOperationException(); }
			} // func Begin

			public Inty End
			{
				get { throw new InvalidOperationException(); }
			} // func End

			public Inty ToInt()
			{
				throw new NotSupportedException();
			} // func ToInt

			public bool Contains(int value)
			{
				return items.Any(item => item.Contains(value));
			} // func Contains

			public IRange Add(IRange other)
			{
				return other is IRangeSingular
					? other.Add(this)
					: Enumerable.Concat(this, other as IRangeRegular).MergeItems();
			} // func Add

			public IRange Subtract(IRange other)
			{
				return this.Equals(other) || IsInfinite(other)
					? Empty 
					: other.IsEmpty()
						? this
						: this.Select(item => item.Subtract(other)).MergeRanges();
			} // func Subtract

			public IRange Intersect(IRange other)
			{
				return other is IRangeSingular
					? other.Intersect(this)
					: this.SelectMany(item => item.IntersectItems(other as IRangeRegular)).MergeElements();
			} // func Intersect

			public override string ToString()
			{
				return string.Join(", ", items.Select(item => item.ToString()));
			} // proc ToString

			public override int GetHashCode()
			{
				unchecked
				{
					// XOR keeps the hash independent of item order, matching the order-free
					// Equals.
					return items.Aggregate(0, (acc, range) => acc ^ range.GetHashCode());
				}
			} // func GetHashCode

			public override bool Equals(object obj)
			{
				return Equals(obj as IRange);
			} // func Equals

			public bool Equals(IRange other)
			{
				// Order-independent comparison: every item must have exactly one equal item in the
				// other set of the same size.
				if (other is Set tmp && items.Length == tmp.items.Length)
				{
					foreach (var item in items)
						if (tmp.items.SingleOrDefault(otherItem => item.Equals(otherItem)) == null)
							return false;

					return true;
				}
				return false;
			} // func Equals

			public int CompareTo(IRange other)
			{
				return (Equals(other) ? 0 : this.Max().CompareTo(other));
			} // func CompareTo

			public IEnumerator<IRangeItem> GetEnumerator()
			{
				return items.AsEnumerable().GetEnumerator();
			} // func GetEnumerator

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			} // func IEnumerable.GetEnumerator
		} // class Set

		#endregion internal classes

		/// <summary>
		/// Infinity and Empty are compared by reference all over this class, so these two instances
		/// must stay unique.
		/// </summary>
		private static readonly IRangeElement infinity = new InfinityRange();
		private static readonly IRangeElement empty = new EmptyRange();

	} // class Range
} // ns Alririo
