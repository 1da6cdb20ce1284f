/*
 * Type converter that keeps an object expandable in a property grid and shows the fixed text
 * "Edit..." as its string form.
 */
namespace Cysavan.Net.Design
{
    internal class ExpandableConverter : System.ComponentModel.ExpandableObjectConverter
    {
        public override bool CanConvertTo(
            System.ComponentModel.ITypeDescriptorContext context,
            System.Type destinationType)
        {
            // Conversion to string is always reported as possible, so a grid cell can show the
            // placeholder. Other target types go to the base converter.
            if (System.Object.Equals(typeof(System.String), destinationType))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(
            System.ComponentModel.ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture,
            System.Object value,
            System.Type destinationType)
        {
            if (System.Object.Equals(typeof(System.String), destinationType))
            {
                // The value is not read, so null gets the same text.
                return "Edit...";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
