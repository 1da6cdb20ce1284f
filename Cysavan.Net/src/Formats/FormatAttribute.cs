using System;
using System.Reflection;
namespace Cysavan.Net.Formats
{
    /// <summary>
    /// Aplies format to a property.
    /// 
    /// Sample usage:
    ///     [Format("09")]  -> Value 5 will be rendered as "05"
    ///     [Format("10:n2")]  -> Value 5.4321 will be rendered as "5.43"
    ///     [Format("dd MMMM yyyy")]  -> Value DateTime(2010,10,5) will be rendered as "05 october 2010"
    ///     [Format("HH:mm:ss")]  -> Value DateTime(2010,1,1,22,15,5) will be rendered as "22:15:05"
    ///     
    /// Format based on <see cref="IFormat"/> instance:
    ///     if <see cref="StringFormat"> is desired to be used call: [Format(new StringFormat("my format here"))] where formatString is an string that 
    ///     would be used by <see cref="string.Format(string,object)" />
    /// or a <see cref="Type"/>, when provided, type must have an empty constructor:
    ///     [Format(new MyClassFormat))] 
    ///     class MyFormat : IFormat { public MyFormat() {..}... }
    /// </summary>
    public class FormatAttribute : FormatBaseAttribute
    {
        private readonly IFormat format;
        public FormatAttribute(string formatString)
        {
            format = new StringFormat(formatString);
        }

        public FormatAttribute(Type formatType)
        {
            if(formatType == null)
                throw new ArgumentNullException("formatType");
            ConstructorInfo constructorInfo = formatType.GetConstructor(new Type[] {});
            if(constructorInfo == null)
                throw new ArgumentException(string.Format("Type {0} must have an empty constructor", formatType),
                                            "formatType");
            format = constructorInfo.Invoke(new object[] {}) as IFormat;
            if(format == null)
                throw new ArgumentException(
                    string.Format("Type {0} must implement {1} interface", formatType, typeof(IFormat).FullName),
                    "formatType");
        }

        public FormatAttribute(string formatString, string prefix, string suffix)
        {
            format = new StringFormat(formatString, prefix, suffix);
        }

        #region Overrides of FormatBaseAttribute

        public override IFormat Format
        {
            get { return format; }
        }

        #endregion
    }
}
