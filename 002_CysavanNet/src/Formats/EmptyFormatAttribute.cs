using System;

namespace Cysavan.Net.Formats
{
	/// <summary>
	/// The attribute controls the EmptyFormat usage for the data binding.
	/// When the attribute is set the formating will be ignored by the Grid control.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	internal class EmptyFormatAttribute : FormatBaseAttribute
	{
		#region Format
		/// <summary>
		/// Gets the instance of the the EmptyFormat class.
		/// </summary>
		/// <value>The format. Always return EmptyFormat.Instance</value>
		public override IFormat Format { get { return EmptyFormat.Instance; } }
		#endregion
	}
}
