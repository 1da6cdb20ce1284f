/*
 * Carries a DropDownHolder and an associated value as immutable event data, both set once in the
 * constructor.
 */
using System;

namespace Cysavan.Net.Internal.EditInPlace
{
	internal sealed class ControlHolderEventArgs : EventArgs
	{
		private readonly DropDownHolder dropDownHolder;
		private readonly object value;

		public ControlHolderEventArgs(DropDownHolder dropDownHolder, object value)
		{
			this.dropDownHolder = dropDownHolder;
			this.value = value;
		}

		public DropDownHolder DropDownHolder
		{
			get { return dropDownHolder; }
		}

		public object Value
		{
			get { return value; }
		}
	}

}
