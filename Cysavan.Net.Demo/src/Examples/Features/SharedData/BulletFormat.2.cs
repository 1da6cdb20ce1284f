/*
 * Shows an integer field value 0–4 as a colour name, and any other integer as an empty string.
 * CanParse always returns false and Parse does nothing, so typed text never changes the value.
 */
using Cysavan.Net.Data;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Demo.Examples.Features.SharedData;

internal class BulletFormat : IFormat
{
    #region IFormat Members

    public string Format(IDataField dataField)
    {
        // The cast throws if the field does not hold a boxed int.
        switch ((int)dataField.Value)
        {
            case 0:
                return "Grey";
            case 1:
                return "Green";
            case 2:
                return "Blue";
            case 3:
                return "Yellow";
            case 4:
                return "Red";
            default:
                return string.Empty;
        }
    }

    public bool CanParse(string text, IDataField dataField)
    {
        return false;
    }

    public void Parse(string text, IDataField dataField)
    {
    }
    #endregion
}
