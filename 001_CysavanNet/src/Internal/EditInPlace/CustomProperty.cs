/*
 * Exposes an IDataField as a PropertyDescriptor named after the field's Id, or empty when Id is
 * null. Value, type and read-only state all come from the field, whatever component is passed in.
 */
namespace Cysavan.Net.Internal.EditInPlace {
	using System;
	using System.ComponentModel;
	using Cysavan.Net.Data;

	internal class CustomProperty : PropertyDescriptor {
		private readonly IDataField field;

		internal CustomProperty(IDataField field)
			: this(field.Id != null ? field.Id : string.Empty, new Attribute[0]) {
			this.field = field;
		}

		protected CustomProperty(string name, Attribute[] attrs)
			: base(name, attrs) {
		}

		protected CustomProperty(MemberDescriptor descr)
			: base(descr) {
		}

		protected CustomProperty(MemberDescriptor descr, Attribute[] attrs)
			: base(descr, attrs) {
		}

		public override Type ComponentType {
			get {
				// Null when the field has no accessor or the accessor holds no data object;
				// otherwise the runtime type of that data object.
				if (this.field.DataAccessor == null || this.field.DataAccessor.DataObject == null) {
					return null;
				}
				return this.field.DataAccessor.DataObject.GetType();
			}
		}
		public override bool IsReadOnly {
			get {
				return this.field.Readonly;
			}
		}
		public override Type PropertyType {
			get {
				return this.field.FieldType;
			}
		}
		/// <summary>
		/// Resetting is never offered and ShouldSerializeValue is false, so nothing is reset or
		/// persisted through this descriptor.
		/// </summary>
		public override bool CanResetValue(object component) {
			return false;
		}

		public override object GetValue(object component) {
			return this.field.Value;
		}

		public override void ResetValue(object component) {
		}

		public override void SetValue(object component, object value) {
			this.field.Value = value;
		}

		public override bool ShouldSerializeValue(object component) {
			return false;
		}
	}
}
