/*
 * Immutable event data pairing a DropDownHolder with an arbitrary object value; the constructor
 * sets both once, and the two properties only read them.
 */
namespace Cysavan.Net.Internal.EditInPlace {
	using System;
	using System.Windows.Forms;

	internal sealed class ControlHolderEventArgs : EventArgs {
		readonly private DropDownHolder dropDownHolder;
		readonly private object value;

		public ControlHolderEventArgs(DropDownHolder dropDownHolder, object value) {
			this.dropDownHolder = dropDownHolder;
			this.value = value;
		}

		public DropDownHolder DropDownHolder {
			get {
				return this.dropDownHolder;
			}
		}

		public object Value {
			get {
				return this.value;
			}
		}
	}
}
