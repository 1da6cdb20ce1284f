/*
 * Holds the string names used in the XML form of the grid header, with one nested class per
 * serialized type. The string values, not the C# identifiers, are what appear in the XML.
 */
namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Element and attribute names of the XML serialization.
    /// </summary>
    internal static class XML
    {
        /// <summary>
        /// Names used by <see cref="Ui.Header.HeaderSerializationState"/>.
        /// </summary>
        internal static class Header
        {
            public const string This = "header";
            public const string Ver = "ver";
            public const string Level = "level";
            public const string FixedColumns = "fixedColumns";
            public const string ColumnPanelHeight = "columnPanelHeight";
            public const string GroupPanelHeight = "groupPanelHeight";
            /// <summary>
            /// The identifier and its value differ here: the C# name is GroupEnabled, but the XML
            /// name is "groupingEnabled".
            /// </summary>
            public const string GroupEnabled = "groupingEnabled";
            public const string Visible = "visible";
            public const string ColumnPanelAppearance = "columnPanelAppearance";
            public const string GroupPanelAppearance = "groupPanelAppearance";
            public const string EvenRowAppearance = "evenRowAppearance";
            public const string OddRowAppearance = "oddRowAppearance";
            public const string GroupPanelFont = "groupPanelFont";
            public const string ColumnPanelFont = "columnPanelFont";
            public const string RowFont = "rowFont";
            /// <summary>
            /// All values in this class are distinct, so no two settings share one name in the XML.
            /// A new constant needs a value that is not already used.
            /// </summary>
            public const string ScrollType = "scrollType";
            public const string StretchMode = "stretchMode";
            public const string Columns = "columns";
        }
    }
}
