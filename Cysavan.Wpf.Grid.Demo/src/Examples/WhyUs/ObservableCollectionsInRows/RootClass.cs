using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cysavan.Wpf.Converters;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.WhyUs.ObservableCollectionsInRows
{
	/// <summary>
	/// A root data base class for Totals and Dynamic tables.
	/// </summary>
	internal class RootClass
	{
		private readonly int _id;
		/// <summary>
		/// Created once and never replaced, so the grid keeps watching the same observable list;
		/// items added to it later appear as child rows.
		/// </summary>
		private readonly IList<ChildClass> _children = new ObservableCollection<ChildClass>();

		/// <summary>
		/// Initializes a new instance of the RootClass.
		/// </summary>
		/// <param name="id">Object id</param>
		/// <param name="doubleValue">Double value</param>
		/// <param name="intValue">Int value</param>
		/// <param name="orderType">Enum value</param>
		public RootClass(int id, double doubleValue, int intValue, EnumExample orderType)
		{
			_id = id;
			Price = doubleValue;
			Count = intValue;
			OrderType = orderType;
		}

		/// <summary>
		/// The format string groups digits in threes for display.
		/// </summary>
		[Converter("### ### ###")]
		[Field("IdCount")]
		public int Count
		{
			get;
			set;
		}

		[DoubleConverter(3)]
		[Field("IdPrice")]
		public double Price
		{
			get;
			set;
		}

		/// <summary>
		/// Order type
		/// </summary>
		[FieldAttribute("IdOrderType")]
		public EnumExample OrderType
		{
			get;
			// Set only in the constructor, so the order type stays fixed for the object's life.
			private set;
		}

		/// <summary>
		/// Some children
		/// </summary>
        [HierarchicalField]
		public IList<ChildClass> SomeChildren
		{
			get { return _children; }
		}

		/// <summary>
		/// Object id
		/// </summary>
		public int Id
		{
			get { return _id; }
		}

		/// <summary>
		/// String representation of the object.
		/// </summary>
		public override string ToString()
		{
			// Gives a readable label built from the id, e.g. "RootClass 5".
			return $"RootClass {_id}";
		}

		public enum EnumExample
		{
			Internal,
			External
		}
	}
}
