using System;
namespace Cysavan.Net.Formats
{
    /// Aplies format to a double value.
    /// 
    /// Sample usage:
    /// [DoubleFormat(2)]  -> Value 5 will be rendered as "5.00"
    /// [DoubleFormat(2)]  -> Value 5.1234 will be rendered as "5.12"
    /// [DoubleFormat(0)]  -> Value 5.1234 will be rendered as "5"
    /// [DoubleFormat(3, true, true)] -> Value 2300000 will be rendered as "2.300M"
    /// [DoubleFormat(0, true, true)] -> Value 2300000 will be rendered as "2M"
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class DoubleFormatAttribute : FormatBaseAttribute
    {
        private readonly DoubleFormat format;

        public DoubleFormatAttribute()
        {
            format = new DoubleFormat(DoubleFormat.DefaultFormat);
        }

        public DoubleFormatAttribute(int precision) : this(precision, false, true)
        {}

        public DoubleFormatAttribute(int precision, bool shortForm, bool showZero)
        {
            format = new DoubleFormat(precision, shortForm, showZero);
        }

        public int Precision
        {
            get { return format.Precision; }
            set { format.Precision = value; }
        }

        public bool ShortForm
        {
            get { return format.ShortForm; }
            set { format.ShortForm = value; }
        }

        public bool ShowZero
        {
            get { return format.ShowZero; }
            set { format.ShowZero = value; }
        }

        #region Overrides of FormatBaseAttribute

        public override IFormat Format
        {
            get { return format; }
        }

        #endregion
    }
}
