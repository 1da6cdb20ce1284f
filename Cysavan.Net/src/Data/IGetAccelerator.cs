/*
 * Maps a data field to an IGetter, whose GetValue returns an object.
 */
namespace Cysavan.Net.Data
{
    public interface IGetAccelerator
    {
        IGetter GetGetter(IDataField field);
    }
}
