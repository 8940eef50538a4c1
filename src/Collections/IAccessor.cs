/*
 * Gives read and write access to a single value through Value.
 */
namespace Alririo.Collections
{
    public interface IAccessor<T>
    {
        T Value { get; set; }
    }
}
