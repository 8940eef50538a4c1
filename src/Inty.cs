using System;

namespace Alririo
{
	/// <summary>
	/// An int that also holds minus and plus infinity: int.MinValue stands for minus infinity and
	/// int.MaxValue for plus infinity, so both survive a round trip through int.
	/// </summary>
	public readonly struct Inty
	{
		private readonly int value;

		public Inty(int value)
		{
			this.value = value;
		} // ctor

		/// <summary>
		/// Largest finite value.
		/// </summary>
		public static Inty MaxValue
		{
			get { return new Inty(int.MaxValue - 1); }
		} // prop MaxValue

		public static Inty NegativeInfinity
		{
			get { return new Inty(int.MinValue); }
		} // prop NegativeInfinity

		public static Inty PositiveInfinity
		{
			get { return new Inty(int.MaxValue); }
		} // prop PositiveInfinity

		public bool IsInfinity
		{
			get { return IsNegativeInfinity || IsPositiveInfinity; }
		} // prop IsInfinity

		public bool IsNegativeInfinity
		{
			get { return value == int.MinValue; }
		} // prop IsNegativeInfinity

		public bool IsPositiveInfinity
		{
			get { return value == int.MaxValue; }
		} // prop IsPositiveInfinity

		public static implicit operator Inty(int value) => new Inty(value);
		public static implicit operator int(Inty value) => value.value;

		public static bool operator <(Inty left, Inty right) => left.value < right.value;
		public static bool operator <=(Inty left, Inty right) => left.value <= right.value;
		public static bool operator >(Inty left, Inty right) => left.value > right.value;
		public static bool operator >=(Inty left, Inty right) => left.value >= right.value;
		public static bool operator ==(Inty left, Inty right) => left.value == right.value;
		public static bool operator !=(Inty left, Inty right) => left.value != right.value;

		/// <summary>
		/// An infinite operand stays infinite.
		/// </summary>
		public static Inty operator +(Inty left, int right) => left.IsInfinity ? left : new Inty(left.value + right);
		public static Inty operator -(Inty left, int right) => left.IsInfinity ? left : new Inty(left.value - right);

		public override bool Equals(object obj)
		{
			return obj is Inty other && value == other.value;
		} // func Equals

		public override int GetHashCode()
		{
			return value.GetHashCode();
		} // func GetHashCode

		public override string ToString()
		{
			return IsPositiveInfinity ? "oo" : IsNegativeInfinity ? "-oo" : value.ToString();
		} // func ToString
	} // struct Inty
} // ns Alririo
