using System;

namespace Alririo
{
    /// <summary>
    /// A value that may be missing; default is None.
    /// </summary>
    public readonly struct Option<T>
    {
        private readonly T value;

        internal Option(T value)
        {
            this.value = value;
            IsSome = true;
        }

        public bool IsSome { get; }

        public bool IsNone => !IsSome;

        public static explicit operator T(Option<T> option) =>
            option.IsSome ? option.value : throw new InvalidOperationException("Option has no value");
    }

    public static class Option
    {
        public static Option<T> Some<T>(T value) => new Option<T>(value);

        public static Option<T> None<T>() => default;

        /// <summary>
        /// Maps a Some through selector; a None stays None.
        /// </summary>
        public static Option<TResult> Some<T, TResult>(Option<T> option, Func<T, TResult> selector) =>
            option.IsSome ? Some(selector((T)option)) : None<TResult>();

        /// <summary>
        /// Unwraps a Some; a None gives fallback().
        /// </summary>
        public static T None<T>(Option<T> option, Func<T> fallback) =>
            option.IsSome ? (T)option : fallback();
    }
}
