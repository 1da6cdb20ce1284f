/*
 * Treats two doubles as equal when they differ by less than 0.0000001.
 */
using System;

namespace Cysavan.Wpf.Utils
{
    internal static class CompareHelper
    {
        public static bool Equals(double v1, double v2)
        {
            return Math.Abs(v1 - v2) < 0.0000001;
        }
    }
}
