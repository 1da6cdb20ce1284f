/*
 * Declares the option enums and two callback contracts for the grid and tree controls. ICustomSort
 * lets a caller replace the row comparison, and IFilter decides for each Row whether it is
 * filtered. The enums only hold values and have no behavior here.
 */
using System.Windows;
using System.Windows.Controls;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Controls {
	public enum ColumnScrollType {
		Optimized,
		Standard,
		Stretch
	}

	public enum ExpansionButtonState {
		Hidden,
		Expanded,
		Collapsed
	}

	public enum FocusMode {
		Row,
		Cell
	}

	public enum HitTestInfo {
		OutsideGrid,
		Cell,
		RowSelector,
		RowSeparator,
		RowHierarchicalIndent,
		RowEmptyFar,
		ExpansionButton,
		EmptyBottom,
		HeaderSelector,
		HeaderGroupPanel,
		HeaderHierarchicalIndent,
		HeaderEmptyFar,
		Column,
		ColumnSeparator,
		CellVerticalSeparator,
		CellHorizontalSeparator,
		GroupRow,
		GroupedColumn,
		ColumnFilterIcon
	}

	public interface ICustomSort {
		/// <summary>
		/// Besides both rows, the field id and both values, the implementation gets defaultResult,
		/// which is the comparison the control computed on its own.
		/// </summary>
		int Compare( Row row1, Row row2, string fieldId, object value1, object value2, int defaultResult );
	}

	public interface IFilter {
		bool IsFiltered( Row row );
	}

	public enum InsertionType {
		AsChild,
		AsCollection,
		AsChildAndCollection,
		AsDataRelation,
		Skip
	}

	public enum MouseWheelBehavior {
		None,
		Scroll,
		MoveFocus,
		MoveFocusAndSelection
	}

	public enum RowDockStyle {
		None,
		Top,
		Bottom
	}

	public enum SortDirection {
		Undefined,
		Ascending,
		Descending
	}

	public enum TextImageRelation {
		Overlay,
		ImageBeforeText,
		TextBeforeImage
	}
}
