/*
 * Shows a byte count as whole kilobytes with a "Ko" suffix, and shows zero as empty text; text
 * input is never parsed.
 */
#region

using System;

using Cysavan.Net.Data;
using Cysavan.Net.Formats;

#endregion

namespace Cysavan.Net.Demo.Examples.Miscellaneous.FileExplorer {
/// <summary> Used to convert bytes to kilobytes </summary>
public class SizeCustomFormat : IFormat {
	#region IFormat Members

	public string Format(IDataField dataField) {
		decimal value = Convert.ToDecimal(dataField.Value);
		// Ceiling rounds up: 1 byte gives 1, 1025 gives 2, and 0 gives 0.
		value = decimal.Ceiling(value/1024m);
		return value == 0m
			       ? string.Empty
			       : string.Format("{0:n0} Ko", value);
	}

	public bool CanParse(string text, IDataField dataField) {
		return false;
	}

	public void Parse(string text, IDataField dataField) {}

	#endregion
}
}
