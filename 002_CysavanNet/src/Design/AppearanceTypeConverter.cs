/*
 * Lets the property grid show an Appearance as an expandable node labelled "Edit...", and lets
 * designer serialization rebuild it from a constructor call. For the InstanceDescriptor it picks a
 * two-argument constructor or a five-argument one, depending on whether a gradient is enabled, so
 * gradient values are written only when they matter. Values that are not an Appearance go to the
 * expandable base converter.
 */
using Cysavan.Net.Ui;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace Cysavan.Net.Design
{
    class AppearanceTypeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == (typeof(InstanceDescriptor)))
                return true;
            else if (destinationType == (typeof(string)))
                return true;
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is Appearance)
            {
                if (destinationType == typeof(string))
                    return "Edit...";
                else if (destinationType == typeof(InstanceDescriptor))
                {
                    Appearance app = (Appearance)value;
                    object[] objArray;
                    Type[] types;
                    // With the gradient off, only ForeColor and BackColor are emitted, so the
                    // gradient end colour and direction are left to the two-argument constructor.
                    if (app.GradientEnabled)
                    {
                        objArray = new object[] { app.ForeColor, app.BackColor, app.GradientEnabled, app.GradientEndBackColor, app.GradientDirection };
                        types = new[] { typeof(System.Drawing.Color), typeof(System.Drawing.Color), typeof(bool), typeof(System.Drawing.Color), typeof(GradientDirection) };
                    }
                    else
                    {
                        objArray = new object[] { app.ForeColor, app.BackColor };
                        types = new[] { typeof(System.Drawing.Color), typeof(System.Drawing.Color) };
                    }
                    // The parameter types must match the value array position by position, because
                    // the descriptor invokes this constructor with those values in order.
                    ConstructorInfo cnstInfo = typeof(Appearance).GetConstructor(types);
                    return new InstanceDescriptor(cnstInfo, objArray);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
