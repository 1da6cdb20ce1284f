using System;
using Cysavan.Wpf.Data;
using Cysavan.Wpf.Converters;
using Cysavan.Wpf.Grid.Demo.Examples.Basics.HitTests;

namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.Themes
{
	/// <summary>
	/// An class that is used to bind to.
	/// </summary>
	internal class ChildClass
	{
		/// <summary>
		/// Both ids are fixed at construction and used only for display.
		/// </summary>
		private readonly int _idChild;
		private readonly int _idRoot;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChildClass"/> class.
		/// </summary>
		/// <param name="idRoot">The id root.</param>
		/// <param name="idChild">The id child.</param>
		/// <param name="date">The date.</param>
		/// <param name="index">The index.</param>
		/// <param name="period">The period.</param>
		public ChildClass(
			int idRoot,
			int idChild,
			DateTime date,
			int index,
			TimeSpan period
		)
		{
			_idRoot = idRoot;
			_idChild = idChild;
			Date = date;
			Index = index;
			Period = period;
		}

		/// <summary>
		/// Date is shown in the short date pattern; the Field ids are the column keys the grid
		/// binds to.
		/// </summary>
		[Converter("d")]
		[Field("IdDate")]
		public DateTime Date { get; set; }

		[Field("IdIndex")]
		public int Index { get; set; }

		/// <summary>
		/// Gets or sets the period.
		/// </summary>
		/// <value>The period.</value>
		[Converter(typeof(DateTimeCustomConverter))]
		[Field("IdPeriod")]
		public TimeSpan Period { get; set; }

		/// <summary>Returns a <see cref="T:System.String" /> that represents this instance.</summary>
		public override string ToString()
		{
			// Identifies the row by its root and child ids, e.g. root 3 and child 7 give
			// "ChildClass 3,7".
			return string.Format("ChildClass {0},{1}", _idRoot, _idChild);
		}
	}
}
