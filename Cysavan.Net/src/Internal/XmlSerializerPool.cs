/*
 * Caches one XmlSerializer per type in a static dictionary, building it on first request; a null
 * type returns null and adds nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cysavan.Net.Internal
{
	internal static class XmlSerializerPool
	{
		private static readonly Dictionary<Type, XmlSerializer> Pool = new Dictionary<Type, XmlSerializer>();

		public static XmlSerializer GetXmlSerializer(Type type)
		{
			XmlSerializer result = null;
			if(type != null)
			{
				if (!Pool.TryGetValue(type, out result))
				{
					result = new XmlSerializer(type);
					Pool.Add(type, result);
				}
			}
			return result;
		}
	}
}
