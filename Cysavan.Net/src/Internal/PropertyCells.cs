using System.Drawing;
using Cysavan.Net.Formats;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Represents a cell property object.
	/// </summary>
	internal class PropertyCells
	{
		/// <summary>
		/// Cell format container.
		/// </summary>
		private readonly PropertyContainer<IFormat> cellFormats = new PropertyContainer<IFormat>();

		/// <summary>
		/// Container for the cell image.
		/// </summary>
		private readonly PropertyContainer<Image> cellImages = new PropertyContainer<Image>();
		/// <summary>
		/// Container for the values.
		/// </summary>
		private readonly PropertyContainer<object> cellValues = new PropertyContainer<object>();

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyCells"/> class.
		/// </summary>
		public PropertyCells()
		{
		}

		/// <summary>
		/// Gets the cell formats.
		/// </summary>
		/// <value>The cell formats.</value>
		public PropertyContainer<IFormat> CellFormats
		{
			// The containers are exposed directly, so callers read and write them without any
			// change notification from this class.
			get
			{
				return this.cellFormats;
			}
		}

		/// <summary>
		/// Gets the cell images.
		/// </summary>
		/// <value>The cell images.</value>
		public PropertyContainer<Image> CellImages
		{
			get
			{
				return this.cellImages;
			}
		}

		/// <summary>
		/// Gets the cell values.
		/// </summary>
		/// <value>The cell values.</value>
		public PropertyContainer<object> CellValues
		{
			get
			{
				// The values are stored as object, so value types are boxed when kept here.
				return this.cellValues;
			}
		}
	}
}
