using Cysavan.Net.Data;
namespace Cysavan.Net.Formats
{
    public class EmptyFormat : IFormat
    {
        private static readonly EmptyFormat instance = new EmptyFormat();

        public static EmptyFormat Instance
        {
            get { return instance; }
        }

        #region IFormat Members

        /// <summary>
        /// Formats a IDataField<T>'s value.
        /// </summary>
        /// <param name="dataField">IDataField to be formatted</param>
        /// <returns></returns>
        public string Format(IDataField dataField)
        {
            return string.Empty;
        }

        /// <summary>
        /// Tells whether instance can parse IDataField<T>'s value or not.
        /// </summary>
        /// <param name="text">Input text</param>
        /// <param name="dataField">IDataField to parse</param>
        /// <returns></returns>
        public bool CanParse(string text, IDataField dataField)
        {
            return false;
        }

        /// <summary>
        /// Tries to parse a IDataField<T>'s value.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="dataField"></param>
        public void Parse(string text, IDataField dataField)
        { }

        #endregion
    }
}
