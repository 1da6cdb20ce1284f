/*
 * Contract with one parameterless method that returns a value as object.
 */
namespace Cysavan.Net.Data
{
    public interface IGetter
    {
        object GetValue();
    }
}
