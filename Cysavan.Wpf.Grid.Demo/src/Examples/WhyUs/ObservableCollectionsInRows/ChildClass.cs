using Cysavan.Wpf.Converters;
using Cysavan.Wpf.Data;
using Cysavan.Wpf.Grid.Demo.Examples.Basics.HitTests;
using System;

namespace Cysavan.Wpf.Grid.Demo.Examples.WhyUs.ObservableCollectionsInRows
{
	/// <summary>
	/// A child data base class for Totals and Dynamic tables.
	/// </summary>
	internal class ChildClass
	{
		private readonly int _idChild;
		/// <summary>
		/// Holds the parent's id only for the text label; it creates no link to a RootClass
		/// instance.
		/// </summary>
		private readonly int _idRoot;

		/// <summary>
		/// Initializes a new instance of the ChildClass.
		/// </summary>
		/// <param name="idRoot">Root class id</param>
		/// <param name="idChild">Object id</param>
		/// <param name="date">Date value</param>
		/// <param name="index">Int value</param>
		/// <param name="period">TimeSpan value</param>
		public ChildClass(int idRoot, int idChild, DateTime date, int index, TimeSpan period)
		{
			_idRoot = idRoot;
			_idChild = idChild;
			Date = date;
			Index = index;
			Period = period;
		}

		/// <summary>
		/// "d" is the short date pattern, so only the date part of the value is shown.
		/// </summary>
		[Converter("d")]
		[Field("IdDate")]
		public DateTime Date
		{
			get;
			set;
		}

		[Field("IdIndex")]
		public int Index
		{
			get;
			set;
		}

		/// <summary>
		/// A custom converter formats the TimeSpan for display instead of its default text.
		/// </summary>
		[Field("IdPeriod")]
		[Converter(typeof(DateTimeCustomConverter))]
		public TimeSpan Period
		{
			get;
			set;
		}

		/// <summary>
		/// String representation of the object.
		/// </summary>
		public override string ToString()
		{
			// Includes both ids so child rows stay distinguishable across parents, e.g.
			// "ChildClass 3,7".
			return $"ChildClass {_idRoot},{_idChild}";
		}
	}
}
