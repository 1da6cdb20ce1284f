/*
 * Holds the grid's print options as plain boolean fields and exposes the page settings of the
 * implementation's PrintDocument. Each field starts at the value named in its DefaultValue
 * attribute, so the designer writes only the options that were changed.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using Cysavan.Net.Design;
using Cysavan.Net.Internal;
using System.Xml.Schema;
using Cysavan.Net.Internal.Licensing;

namespace Cysavan.Net.Ui
{
    public partial class Grid
	{
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Description("Specifies standard printing and print preview features")]
		public sealed class GridPrintSettings
		{
			private readonly Ui.Grid _grid;
			private bool _printSelection = false;
			private bool _printHeader = true;
			private bool _repeatHeader = true;
			private bool _printChildHeader = true;
			private bool _printRowSelector = true;
			private bool _repeatRowSelector = true;

			internal GridPrintSettings(Ui.Grid grid)
			{
				_grid = grid;
			}

			[DefaultValue(true)]
			[Description("Specifies whether grid headers should be printed.")]
			public bool PrintHeader { get { return _printHeader; } set { _printHeader = value; } }

			[DefaultValue(true)]
			[Description("Specifies whether the grid should repeat headers on each page.")]
			public bool RepeatHeader { get { return _repeatHeader; } set { _repeatHeader = value; } }

			[DefaultValue(true)]
			[Description("Specifies whether grid child headers should be printed.")]
			public bool PrintChildHeader { get { return _printChildHeader; } set { _printChildHeader = value; } }

			[DefaultValue(true)]
			[Description("Specifies whether row selectors should be printed.")]
			public bool PrintRowSelector { get { return _printRowSelector; } set { _printRowSelector = value; } }

			[DefaultValue(true)]
			[Description("Specifies whether the grid should repeat row selectors on each page.")]
			public bool RepeatRowSelector { get { return _repeatRowSelector; } set { _repeatRowSelector = value; } }
			
			[Description("Specifies whether cell or row selection should be printed.")]
			[DefaultValue(false)]
			public bool PrintSelection { get { return _printSelection; } set { _printSelection = value; } }

            /// <summary>
            /// Hidden from the property grid, and ShouldSerializePageSettings returning false keeps
            /// the designer from ever writing it. Its value is whatever the implementation's print
            /// document reports as DefaultPageSettings.
            /// </summary>
            [Browsable(false)]
			public System.Drawing.Printing.PageSettings PageSettings { get { return _grid._impl.PrintDocument.DefaultPageSettings; } }
			internal bool ShouldSerializePageSettings() { return false; }

            /// <summary>
            /// Returns empty text so the expandable entry shows no type name.
            /// </summary>
            public override string ToString() { return "";}
		}
	}
}
