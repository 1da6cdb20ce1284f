/*
 * Looks up a localized string by key by reading the matching static property of the Resources
 * class through reflection. Each key's PropertyInfo is cached, including misses, so reflection
 * runs once per key.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Cysavan.Wpf.Properties;

namespace Cysavan.Wpf.Localization
{
  internal static class LocalizationHelper
  {
    /// <summary>
    /// A null entry marks a key with no static readable property, so failed lookups are not
    /// repeated.
    /// </summary>
    private static readonly Dictionary<String, PropertyInfo> Properties = new Dictionary<String, PropertyInfo>();

    public static String GetValue(String key)
    {
      String resourceString = null;
      // The loop body runs at most once and break serves as an early exit. A null or empty key
      // returns null.
      while (!String.IsNullOrEmpty(key))
      {
        PropertyInfo propertyInfo;
        if (!Properties.TryGetValue(key, out propertyInfo))
        {
          propertyInfo = typeof(Resources).GetProperty(key,
            BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetProperty);
          MethodInfo getter = propertyInfo != null ? propertyInfo.GetGetMethod(true) : null;
          if (getter == null || !getter.IsStatic)
            propertyInfo = null;
          Properties.Add(key, propertyInfo);
        }

        if (propertyInfo == null)
          break;

        // Exceptions from the property getter are swallowed, leaving the result null.
        try
        {
          object text = propertyInfo.GetValue(null, null);
          resourceString = text != null ? text.ToString() : null;
        }
        catch
        {
        }
        break;
      }

      return resourceString;
    }
  }
}
