using System;

namespace Alririo
{
	/// <summary>
	/// A set of integers built from half-open items [Begin..End), as returned by Range.
	/// </summary>
	public interface IRange : IEquatable<IRange>, IComparable<IRange>
	{
		Inty Begin { get; }

		Inty End { get; }

		Inty ToInt();

		bool Contains(int value);

		IRange Add(IRange other);

		IRange Intersect(IRange other);

		IRange Subtract(IRange other);
	} // interface IRange
} // ns Alririo
