/*
 * Wraps a struct in a mutable class so one value can be shared by reference; Ref.Create infers T.
 * Equality compares wrapped values, so a Ref equals another Ref or a bare T holding an equal
 * value.
 */
using System;
using System.Collections.Generic;

namespace Alririo
{
    public static class Ref
    {
        public static Ref<T> Create<T>(T value) where T : struct => new Ref<T>(value);
    }

    public sealed class Ref<T> : IEquatable<Ref<T>>, IEquatable<T> where T : struct
    {
        public Ref(T value = default) => Value = value;

        /// <summary>
        /// The hash code follows Value, so a Ref used as a dictionary key must not change it.
        /// </summary>
        public T Value { get; set; }

        public override string ToString() => Value.ToString();

        public override int GetHashCode() => -1937169414 + EqualityComparer<T>.Default.GetHashCode(Value);

        public override bool Equals(object? obj) => obj is Ref<T> other ? Equals(other) : obj is T value && Equals(value);

        public bool Equals(Ref<T>? other) => other != null && EqualityComparer<T>.Default.Equals(Value, other.Value);

        public bool Equals(T other) => EqualityComparer<T>.Default.Equals(Value, other);

        /// <summary>
        /// Two nulls are equal; null against non-null is not.
        /// </summary>
        public static bool operator ==(Ref<T>? ref1, Ref<T>? ref2) => EqualityComparer<Ref<T>>.Default.Equals(ref1, ref2);

        public static bool operator !=(Ref<T>? ref1, Ref<T>? ref2) => !(ref1 == ref2);
    }
}
