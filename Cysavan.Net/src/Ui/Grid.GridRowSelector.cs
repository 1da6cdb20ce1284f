/*
 * Holds the row selector settings: visibility, width, resizability and an appearance that reports
 * changes to the grid implementation. Changing Visible or Width recomputes the horizontal scroll
 * range and the grid layout, while Resizable only stores the flag. CopySettingsFrom copies one
 * selector's settings onto another, and Equals compares two selectors.
 */
using System;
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

        [TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
        public sealed partial class GridRowSelector
        {
            /// <summary>
            /// Built from the row selector preferences and the implementation's change callback, so
            /// edits to the appearance notify the grid. The field is readonly, and the Appearance
            /// setter copies values into it through Update.
            /// </summary>
            internal readonly ProxyAppearance _appearance;
            private readonly Ui.Grid _owner;
            private bool _rowSelectorVisible;
            private bool _resizable;
            private int _rowSelectorWidth = 20;

            internal GridRowSelector(Ui.Grid grid, Impl gridImpl)
            {
                this._owner = grid;
                this._appearance = new ProxyAppearance(Preferences.Grid.RowSelector, gridImpl.FireAppearanceRowSelectorChanged);
            }

            [Description("Specifies whether the row selector is visible")]
            [DefaultValue(false)]
            public bool Visible
            {
                get { return _rowSelectorVisible; }
                set
                {
                    // Setting the current value returns early, so no scroll or layout update runs.
                    if (_rowSelectorVisible != value)
                    {
                        _rowSelectorVisible = value;
                        _owner._impl.HeaderCollection.impl.UpdateHorizontalScroll();
                        _owner._impl.GridLayout.Update();
                    }
                }
            }

            [DefaultValue(20)]
            [Description("Specifies width of the row selector")]
            public int Width
            {
                get { return _rowSelectorWidth; }
                set
                {
                    if (_rowSelectorWidth != value)
                    {
                        _rowSelectorWidth = value;
                        _owner._impl.HeaderCollection.impl.UpdateHorizontalScroll();
                        _owner._impl.GridLayout.Update();
                    }
                }
            }

            [Description("Specifies appearance of the row selector")]
            public Appearance Appearance
            {
                get { return _appearance; }
                set { _appearance.Update(value); }
            }

            [Description("Specifies whether end-users can resize rows in grid")]
            [DefaultValue(false)]
            public bool Resizable
            {
                get { return _resizable; }
                set { _resizable = value; }
            }

            /// <summary>
            /// The appearance is serialized only when it differs from the preferred row selector
            /// appearance.
            /// </summary>
            internal bool ShouldSerializeAppearance() { return !Equals(Preferences.Grid.RowSelector, Appearance); }
            /// <summary>
            /// Does nothing when given null. Visible and Width are set through their setters, so
            /// copying a different value also triggers the scroll and layout updates.
            /// </summary>
            internal void CopySettingsFrom(GridRowSelector o)
            {
                if (o != null)
                {
                    _appearance.Update(o._appearance);
                    Resizable = o.Resizable;
                    Visible = o.Visible;
                    Width = o.Width;
                }
            }
            /// <summary>
            /// Two selectors are equal when appearance, visibility, width and resizability all
            /// match. The owning grid is not compared.
            /// </summary>
            public override bool Equals(object obj)
            {
                var o = obj as GridRowSelector;
                return (o != null
                    && Equals(o.Appearance, Appearance)
                    && o._rowSelectorVisible.Equals(_rowSelectorVisible)
                    && o._rowSelectorWidth == _rowSelectorWidth
                    && o._resizable.Equals(_resizable));
            }
        }
    }
}
