using System.Collections;
using System.Linq;

namespace Alririo.Collections
{
    public static class ObjectExtensions
    {
        public static string ToStringEx(this object self) => self == null ? "null" : self.ToString();

        /// <summary>
        /// A sequence other than a string gives its items as ToStringEx inside brackets, e.g.
        /// "[a, b]"; the items themselves are not expanded.
        /// </summary>
        public static string ToStringInline(this object self) =>
            self is IEnumerable items && !(self is string)
                ? "[" + string.Join(", ", items.Cast<object>().Select(item => item.ToStringEx())) + "]"
                : self.ToStringEx();
    }
}
