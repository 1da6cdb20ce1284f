/*
 * Holds one registry value's name, kind and data for display. Data carries a Converter attribute
 * naming RegistryValueDataConverter.
 */
namespace Cysavan.Wpf.Grid.Demo.Examples.Miscellaneous.RegistryExplorer
{
	using Cysavan.Wpf.Converters;
	using Microsoft.Win32;

	internal class RegistryValyeType
	{
		#region Constructors
		/// <summary>
		/// Stores the arguments as given, with no checks, and all three properties stay settable
		/// afterwards.
		/// </summary>
		public RegistryValyeType(string name, RegistryValueKind valueKind, object data)
		{
			this.Name = name;
			this.ValueKind = valueKind;
			this.Data = data;
		}
		#endregion

		#region Properties
		public string Name { get; set; }
		public RegistryValueKind ValueKind { get; set; }

		[Converter(typeof(RegistryValueDataConverter))]
		public object Data { get; set; }
		#endregion
	}
}
