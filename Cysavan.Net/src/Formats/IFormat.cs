using Cysavan.Net.Data;
namespace Cysavan.Net.Formats
{
    /// <summary>
    /// Turns the value of a data field into text and parses text back into the field.
    /// </summary>
    public interface IFormat
    {
        /// <summary>
        /// Formats a IDataField's value.
        /// </summary>
        /// <param name="dataField">IDataField to be formatted</param>
        string Format(IDataField dataField);

        /// <summary>
        /// Tells whether instance can parse IDataField's value or not.
        /// </summary>
        /// <param name="text">Input text</param>
        /// <param name="dataField">IDataField to parse</param>
        bool CanParse(string text, IDataField dataField);

        /// <summary>
        /// Parses the text and stores the result as the IDataField's value.
        /// </summary>
        /// <param name="text">Input text</param>
        /// <param name="dataField">IDataField that receives the value</param>
        void Parse(string text, IDataField dataField);
    }
}
