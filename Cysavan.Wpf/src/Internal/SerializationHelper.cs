/*
 * Turns WPF brushes into text and compares them by value, handling only SolidColorBrush and
 * LinearGradientBrush. Any other brush type gives an empty string and counts as equal only when
 * Object.Equals says so. The public Equals picks one of the private overloads from the runtime
 * types of both arguments. Those overloads compare colors, gradient stops and end points.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Media;


namespace Cysavan.Wpf.Internal
{
    internal static class SerializationHelper
    {
        

        public static string InternalToString(
        	  Brush b)
        		{
            StringBuilder sb = new StringBuilder();
            // A null or unsupported brush matches neither cast and yields an empty string.
            SolidColorBrush scb = b as SolidColorBrush;
            if (scb != null) {
                // A solid brush uses its own ToString, which gives its color, for example
                // "#FFFF0000".
                sb.AppendFormat(@"{0}", b);
              }
            else {
                LinearGradientBrush lgb = b as LinearGradientBrush;
                if (lgb != null) {
                    LinearGradientBrush l = (LinearGradientBrush)b;
                    // The stops are appended directly after EndPoint, with no separator between
                    // the last point and the first stop.
                    sb.AppendFormat(@"{0} - {1}", 
                        l.StartPoint, l.EndPoint);
                    string s = "";
                    for (int i = 0; i < l.GradientStops.Count;) {
                        // A ';' goes before every stop but the first. The emptiness test works
                        // because each entry contains '='. For example, red at 0 and blue at 1
                        // give "0=#FFFF0000;1=#FF0000FF".
                        if (!string.IsNullOrEmpty(s)) {
                            s += @";";
                          }
                        s += string.Format("{0}={1}", 
                                 l.GradientStops[i].Offset, 
                                 l.GradientStops[i].Color);
                        i++;
                      }
                    sb.Append(s);
                  }
              }
            return sb.ToString();
          }
        
        
        public static bool Equals(
        	  Brush b1,
        	  Brush b2)
        		{
            // Check reference 
            if (!Object.Equals(b1, b2)) {
                // Mixed types, such as a solid brush against a gradient, or any other brush type,
                // fall through to false.
                if (b1 is SolidColorBrush) {
                    if (b2 is SolidColorBrush) {
                        return Equals((SolidColorBrush)b1, (SolidColorBrush)b2);
                      }
                    }

                else {
                    if ((b1 is LinearGradientBrush) && (b2 is LinearGradientBrush)) {
                        return Equals((LinearGradientBrush)b1, (LinearGradientBrush)b2);
                      }
                    }
              }
            else {
                return true;
              }
            return false;
          }


     

        
        
        #region Subroutines
        
        private static bool Equals(
        	  SolidColorBrush b1,
        	  SolidColorBrush b2)
        		{
            SolidColorBrush b = b1;
            if (b != null) {
                if (b2 != null) {
                    // Only Color is compared, so brushes that differ in Opacity or Transform still
                    // count as equal.
                    return Object.Equals(b1.Color, b2.Color);
                  }
              }

            return false;
          }
        
        
        private static bool Equals(
        	  LinearGradientBrush b1,
        	  LinearGradientBrush b2)
        		{
            LinearGradientBrush b = b1;
            if (b != null) {
                LinearGradientBrush l = b2;
                if (l != null) {
                    // A different stop count returns false at once. Stops are then compared
                    // pairwise by index, so the same stops in a different order count as unequal.
                    if (b1.GradientStops.Count == b2.GradientStops.Count) {
                        // Check color with offset
                        for (int i = 0; i < b1.GradientStops.Count;) {
                            GradientStop g1 = b1.GradientStops[i];
                            GradientStop g2 = b2.GradientStops[i];
                            if (!Object.Equals(g1.Color, g2.Color) 
                                || !Object.Equals(g1.Offset, g2.Offset)) {
                                return false;
                              }
                            i++;
                          }
                        // The points are checked only after all stops match. Other gradient
                        // settings such as SpreadMethod or MappingMode are not compared.
                        if (Object.Equals(b1.StartPoint, b2.StartPoint) 
                            == false) {
                            return false;
                          }
                        if (Object.Equals(b1.EndPoint, b2.EndPoint) == false) {
                            return false;
                          }
                        return true;
                      }
                    }
              }

            return false;
          }

        #endregion
    }
}
