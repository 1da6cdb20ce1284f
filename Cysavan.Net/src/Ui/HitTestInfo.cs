namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Part of the grid found under a point by hit testing.
    /// </summary>
    public enum HitTestInfo
    {
        /// <summary>
        /// The point is outside of the grid parts.
        /// </summary>
        OutsideGrid,
        /// <summary>
        /// A cell.
        /// </summary>
        Cell,
        /// <summary>
        /// A row selector.
        /// </summary>
        RowSelector,
        /// <summary>
        /// The separator between two row selectors.
        /// </summary>
        RowSeparator,
        /// <summary>
        /// The hierarchical indent of a row.
        /// </summary>
        RowHierarchicalIndent,
        /// <summary>
        /// The empty space after the last cell of a row.
        /// </summary>
        RowEmptyRight,
        /// <summary>
        /// The expansion button of a row.
        /// </summary>
        ExpansionButton,
        /// <summary>
        /// The empty space below the last row.
        /// </summary>
        EmptyBottom,
        /// <summary>
        /// The selector of a header.
        /// </summary>
        HeaderSelector,
        /// <summary>
        /// The group panel of a header.
        /// </summary>
        HeaderGroupPanel,
        /// <summary>
        /// The hierarchical indent of a header.
        /// </summary>
        HeaderHierarchicalIndent,
        /// <summary>
        /// The empty space after the last column of a header.
        /// </summary>
        HeaderEmptyRight,
        /// <summary>
        /// A column caption.
        /// </summary>
        Column,
        /// <summary>
        /// The separator between two column captions.
        /// </summary>
        ColumnSeparator,
        /// <summary>
        /// The vertical separator between two cells.
        /// </summary>
        CellVerticalSeparator,
        /// <summary>
        /// The horizontal separator between two cells.
        /// </summary>
        CellHorizontalSeparator,
        /// <summary>
        /// A group row.
        /// </summary>
        GroupRow,
        /// <summary>
        /// A column caption in the group panel.
        /// </summary>
        GroupedColumn,
        /// <summary>
        /// The filter icon of a column caption.
        /// </summary>
        ColumnFilterIcon,
        /// <summary>
        /// A merged column caption.
        /// </summary>
        MergedColumn
    }
}
