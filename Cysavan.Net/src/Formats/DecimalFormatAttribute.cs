using System;
namespace Cysavan.Net.Formats
{
    /// <summary>
    /// Aplies format to a decimal value.
    /// 
    /// Sample usage:
    /// [DecimalFormat(2)]  -> Value 5 will be rendered as "5.00"
    /// [DecimalFormat(2)]  -> Value 5.1234 will be rendered as "5.12"
    /// [DecimalFormat(0)]  -> Value 5.1234 will be rendered as "5"
    /// [DecimalFormat(3, true, true) -> Value 2300000 will be rendered as "2.300M"
    /// [DecimalFormat(0, true, true) -> Value 2300000 will be rendered as "2M"
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class DecimalFormatAttribute : FormatBaseAttribute
    {
        private readonly DecimalFormat _format;
        public DecimalFormatAttribute()
        {
            _format = new DecimalFormat(DecimalFormat.DefaultFormat);
        }

        public DecimalFormatAttribute(int precision)
        {
            _format = new DecimalFormat(precision);
        }

        public DecimalFormatAttribute(int precision, bool shortForm, bool showZero)
        {
            _format = new DecimalFormat(precision, shortForm, showZero);
        }

        public int Precision
        {
            get { return _format.Precision; }
            set { _format.Precision = value; }
        }

        public bool ShortForm
        {
            get { return _format.ShortForm; }
            set { _format.ShortForm = value; }
        }

        public bool ShowZero
        {
            get { return _format.ShowZero; }
            set { _format.ShowZero = value; }
        }

        #region Overrides of FormatBaseAttribute

        public override IFormat Format
        {
            get { return _format; }
        }

        #endregion

    }
}
