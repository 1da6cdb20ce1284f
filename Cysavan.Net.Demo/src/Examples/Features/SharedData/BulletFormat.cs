/*
 * Display-only format that turns an integer field value into a colour name, Grey for 0 up to Red
 * for 4, shows any other integer as empty text, and never parses text back.
 */
using Cysavan.Net.Data;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Demo.Examples.Features.SharedData;

internal class BulletFormat : IFormat
{
    public object Clone()
    {
        return new BulletFormat();
    }

    public string Format(IDataField dataField)
    {
        return (int)dataField.Value switch
        {
            0 => "Grey",
            1 => "Green",
            2 => "Blue",
            3 => "Yellow",
            4 => "Red",
            _ => string.Empty
        };
    }

    public bool CanParse(string text, IDataField dataField)
    {
        return false;
    }

    public void Parse(string text, IDataField dataField)
    {
    }
}
