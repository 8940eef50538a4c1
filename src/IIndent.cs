/*
 * A marker with no members; the Indent class implements it.
 */
namespace Alririo
{
    public interface IIndent
    {
    }
}
