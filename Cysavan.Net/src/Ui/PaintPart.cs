using System;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Specifies the parts of a grid element to paint.
    /// </summary>
    [Flags]
    public enum PaintPart
    {
        /// <summary>
        /// The background.
        /// </summary>
        Background = 1,
        /// <summary>
        /// The borders.
        /// </summary>
        Borders = 2,
        /// <summary>
        /// The column captions of a column panel.
        /// </summary>
        ColumnCaptions = 4,
        /// <summary>
        /// The cell editor.
        /// </summary>
        Editor = 8,
        /// <summary>
        /// The value painted by the cell editor.
        /// </summary>
        EditorValue = 16,
        /// <summary>
        /// The expansion button of a row.
        /// </summary>
        ExpansionButton = 32,
        /// <summary>
        /// The filter icon.
        /// </summary>
        Filter = 64,
        /// <summary>
        /// The focus frame.
        /// </summary>
        Focus = 128,
        /// <summary>
        /// The lines that join the rows of a hierarchy.
        /// </summary>
        HierarchicalLines = 256,
        /// <summary>
        /// The background under the hierarchical lines.
        /// </summary>
        HierarchicalLinesBackground = 512,
        /// <summary>
        /// The highlighting of updated cells.
        /// </summary>
        Highlighting = 1024,
        /// <summary>
        /// The horizontal grid lines.
        /// </summary>
        HorizontalLines = 2048,
        /// <summary>
        /// The image.
        /// </summary>
        Image = 4096,
        /// <summary>
        /// The row selector.
        /// </summary>
        RowSelector = 8192,
        /// <summary>
        /// The images in the row selector.
        /// </summary>
        RowSelectorImages = 16384,
        /// <summary>
        /// The selection frame.
        /// </summary>
        Selection = 32768,
        /// <summary>
        /// The sort icon of a column caption.
        /// </summary>
        SortIcon = 65536,
        /// <summary>
        /// The space after the last column.
        /// </summary>
        SpaceAfterLastColumn = 131072,
        /// <summary>
        /// The space before the first column.
        /// </summary>
        SpaceBeforeFirstColumn = 262144,
        /// <summary>
        /// The text.
        /// </summary>
        Text = 524288,
        /// <summary>
        /// The frame of the cell whose tooltip is shown.
        /// </summary>
        TooltipCellFrame = 1048576,
        /// <summary>
        /// The image that marks a cell with a tooltip message.
        /// </summary>
        TooltipMessage = 2097152,
        /// <summary>
        /// The vertical grid lines.
        /// </summary>
        VerticalLines = 4194304,
        /// <summary>
        /// All parts.
        /// </summary>
        All = Background | Borders | ColumnCaptions | Editor | EditorValue | ExpansionButton | Filter | Focus | HierarchicalLines | HierarchicalLinesBackground | Highlighting | HorizontalLines | Image | RowSelector | RowSelectorImages | Selection | SortIcon | SpaceAfterLastColumn | SpaceBeforeFirstColumn | Text | TooltipCellFrame | TooltipMessage | VerticalLines
    }
}
