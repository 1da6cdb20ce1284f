#region Using directives

using System;
#endregion

namespace Cysavan.Net.Data
{
	/// <summary>
	///   Provides data for the <see cref="IDataAccessor.FieldChanged" /> event.</summary>
	public sealed class FieldChangedEventArgs : System.EventArgs
	{
		#region Fields
		/// <summary>
		///   the data accessor originating the event.</summary>
		private readonly IDataAccessor dataAccessor;

		/// <summary>
		///   the field that changed.</summary>
		private readonly IDataField field;
		#endregion

		#region Constructors
		/// <summary>
		///   Initializes a new instance of the <see cref="FieldChangedEventArgs" /> class.</summary>
		/// <param name="dataAccessor">DataAccessor originating the event.</param>
		/// <param name="field">Field that changed.</param>
		public FieldChangedEventArgs(IDataAccessor dataAccessor, IDataField field)
		{
			this.dataAccessor	= dataAccessor;
			this.field			= field;
		}
		#endregion

		#region Public members

		#region Properties

		/// <summary>
		///   Gets the DataAccessor that caused a <see cref="FieldChangedEventArgs" />.</summary>
		public IDataAccessor DataAccessor
		{
			get { return dataAccessor; }
		}

		/// <summary>
		///   Gets the DataField that caused a <see cref="FieldChangedEventArgs" />.</summary>
		public IDataField Field
		{
			get { return field; }
		}
		#endregion
		#endregion
	}
}
