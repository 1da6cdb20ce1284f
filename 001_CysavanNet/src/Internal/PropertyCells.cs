/*
 * Groups three per-id containers for cell formats, images and raw values and exposes each
 * directly, so callers read and write them through the PropertyContainer members rather than
 * through wrapper methods here.
 */
using System.Drawing;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Internal {
	internal class PropertyCells {
		
		readonly PropertyContainer<IFormat> cellFormats = new PropertyContainer<IFormat>();
		readonly PropertyContainer<Image> cellImages = new PropertyContainer<Image>();
		readonly PropertyContainer<object> cellValues = new PropertyContainer<object>();
		
		public PropertyCells() {
			
		}
		
		public PropertyContainer<IFormat> CellFormats {
			get { return cellFormats; }
		}

		public PropertyContainer<Image> CellImages {
			get { return cellImages; }
		}

		public PropertyContainer<object> CellValues {
			get { return cellValues; }
		}
	}
}
