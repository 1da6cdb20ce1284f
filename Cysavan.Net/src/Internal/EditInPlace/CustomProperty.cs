/*
 * Exposes one IDataField as a PropertyDescriptor. It reads and writes the field's own Value and
 * ignores the component passed in. The name comes from the field's Id, or is empty when the Id is
 * null.
 */
using System;
using System.ComponentModel;
using Cysavan.Net.Data;

namespace Cysavan.Net.Internal.EditInPlace
{
	internal class CustomProperty : PropertyDescriptor
	{
		private readonly IDataField field;

		internal CustomProperty(IDataField field) : this(field.Id ?? string.Empty, new Attribute[0])
		{
			this.field = field;
		}

		protected CustomProperty(string name, Attribute[] attrs)
			: base(name, attrs)
		{
		}

		protected CustomProperty(MemberDescriptor descr)
			: base(descr)
		{
		}

		protected CustomProperty(MemberDescriptor descr, Attribute[] attrs)
			: base(descr, attrs)
		{
		}

		#region PropertyDescriptor Implementation

		public override Type ComponentType
		{
			// Returns null when the field has no accessor or the accessor holds no object.
			// Otherwise it returns the runtime type of that object.
			get { return (field.DataAccessor == null || field.DataAccessor.DataObject == null) ? null : field.DataAccessor.DataObject.GetType(); }
		}

		public override bool IsReadOnly
		{
			get { return field.Readonly; }
		}

		public override Type PropertyType
		{
			get { return field.FieldType; }
		}

		/// <summary>
		/// Resetting is not supported: this returns false and ResetValue does nothing.
		/// ShouldSerializeValue also always returns false.
		/// </summary>
		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override object GetValue(object component)
		{
			return field.Value;
		}

		public override void ResetValue(object component)
		{
		}

		public override void SetValue(object component, object value)
		{
			field.Value = value;
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
		#endregion
	}
}
