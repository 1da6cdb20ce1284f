using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Data
{
	/// <summary>
	///   A which a data-accessor uses for reading and writing a field.</summary>
	internal sealed class ListDataField : IDataField
	{
		#region Fields
		private readonly ListDataAccessor		dataAccessor;
		private readonly int						index;
		private readonly IList				list;
		#endregion
		#region Constructors
		/// <summary>
		///   Initializes a new instance of the <see cref="ListDataField" /> class.</summary>
		/// <param name="dataAccessor">Data-accessor the data-field belongs to.</param>
		/// <param name="list">the list the dataAccessor uses.</param>
		/// <param name="index">Index of the dataField.</param>
		public ListDataField(ListDataAccessor dataAccessor, IList list, int index)
		{
			this.dataAccessor	= dataAccessor;
			this.list			= list;
			this.index			= index;
		}
		#endregion
		#region Public members
		#region Properties
		/// <summary>
		///   Gets the identifier of the field.</summary>
		/// <returns>
		///   Name as a <see cref="System.String" />.</returns>
		public string Id { get { return null; } }
		/// <summary>
		///   Gets the index of the data field.</summary>
		/// <returns>
		///   Index as an <see cref="Int32" />.</returns>
		public int Index { get { return index; } }
		/// <summary>
		///   Gets the name of the field.</summary>
		/// <returns>
		///   Name as a <see cref="String" />.</returns>
		public string DisplayName { get { return null; } }
		/// <summary>
		///   Gets the Description of the field.</summary>
		/// <returns>
		///   Name as a <see cref="String" />.</returns>
		public string Description { get { return null; } }
		/// <summary>
		///   Gets the Format of the field.</summary>
		/// <returns>
		///   Format as <see cref="IFormat" />.
		/// </returns>
		public IFormat Format { get { return null; } }
		/// <summary>
		///   Gets whether the field can be hidden from the user.</summary>
		/// <returns>
		///   <c>True</c> if field can be hidden, <c>false</c> if not.</returns>
		public bool Browsable { get { return true; } }
		/// <summary>
		///   Gets whether the field should be data-bound or unbound.</summary>
		/// <returns>
		///   <c>True</c> if databound, <c>false</c> if not.</returns>
		public bool Bindable { get { return true; } }
		/// <summary>
		///   Gets if the field can be edited.</summary>
		public bool Readonly { get { return list.IsReadOnly; } }
		/// <summary>
		///   Gets the Type of the field.</summary>
		/// <returns>
		///   Type as a <see cref="System.Type" />.</returns>
		public Type FieldType
		{
			get
			{
				object val = Value;
				return (val == null) ? null : val.GetType();
			}
		}
		/// <summary>
		///   Gets the UITypeEditor of the field.</summary>
		/// <returns>
		///   When overriden in a derivedClass the editor as a <see cref="UITypeEditor" />.</returns>
		public UITypeEditor Editor { get { return null; } }
		public IDataAccessor DataAccessor { get { return dataAccessor; } }
		public object Value
		{
			get
			{
				return list[index];
			}
			set
			{
				if (Readonly)	ExceptionManager.NotSupportedException("Trying to change the value of a read only field.");

				list[index] = value;
			}
		}
		public bool IsComposite
		{
			get { return false; }
		}
		public bool IsHierarchical
		{
			get { return false; }
		}
		#endregion
		#region IDataField Members
		/// <summary>Cause an update notification to occur.</summary>
		public void NotifyUpdate()
		{
			dataAccessor.FireFieldChanged(this);
		}
		#endregion
		#endregion
	}
}
