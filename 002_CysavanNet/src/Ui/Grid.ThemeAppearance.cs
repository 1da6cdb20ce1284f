using System;
using System.Drawing;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
    partial class Grid
    {
        /// <summary>
        /// Class that keeps appearances and some defaults for the grid
        /// </summary>
        public class ThemeAppearance
        {
            #region Private fields

            private readonly ProxyAppearance _columnNormal;
            private readonly ProxyAppearance _columnPressed;
            private readonly ProxyAppearance _columnHover;
            private readonly ProxyAppearance _groupPanel;
            private readonly ProxyAppearance _rowSelector;
            private readonly ProxyAppearance _evenRow;
            private readonly ProxyAppearance _oddRow;
            private Color _selection;
            private Color _focus;
            private Color _backColor;
            private readonly ProxyAppearance.CallBack _callback;

            #endregion

            #region Constructor

            /// <summary>
            /// Initializes a new instance of the <see cref="Grid.ThemeAppearance"/> class.
            /// </summary>
            public ThemeAppearance()
            {
                // No callback is set, so changes notify nobody. The colours start from the
                // Preferences defaults.
                _columnNormal = new ProxyAppearance(new Appearance(), null);
                _columnPressed = new ProxyAppearance(new Appearance(), null);
                _columnHover = new ProxyAppearance(new Appearance(), null);
                _groupPanel = new ProxyAppearance(new Appearance(), null);
                _rowSelector = new ProxyAppearance(new Appearance(), null);
                _evenRow = new ProxyAppearance(new Appearance(), null);
                _oddRow = new ProxyAppearance(new Appearance(), null);
                _selection = Preferences.Grid.SelectionColor;
                _focus = Preferences.Grid.FocusColor;
                _backColor = Preferences.Grid.BackColor;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Grid.ThemeAppearance"/> class.
            /// </summary>
            /// <param name="appearance">The appearance.</param>
            public ThemeAppearance(ThemeAppearance appearance)
            {
                // Copies the source's appearances into new Appearance instances, so later edits to
                // the source are not shared. The callback is not copied.
                _columnNormal = new ProxyAppearance(new Appearance(appearance.ColumnNormal), null);
                _columnPressed = new ProxyAppearance(new Appearance(appearance.ColumnPressed), null);
                _columnHover = new ProxyAppearance(new Appearance(appearance.ColumnHover), null);
                _groupPanel = new ProxyAppearance(new Appearance(appearance.GroupPanel), null);
                _rowSelector = new ProxyAppearance(new Appearance(appearance.RowSelector), null);
                _evenRow = new ProxyAppearance(new Appearance(appearance.EvenRow), null);
                _oddRow = new ProxyAppearance(new Appearance(appearance.OddRow), null);
                _selection = appearance.Selection;
                _focus = appearance.Focus;
                _backColor = appearance.BackColor;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Grid.ThemeAppearance"/> class.
            /// </summary>
            /// <param name="columnNormal">The column normal.</param>
            /// <param name="columnHover">The column hover.</param>
            /// <param name="columnPressed">The column pressed.</param>
            /// <param name="groupPanel">The group panel.</param>
            /// <param name="rowSelector">The row selector.</param>
            /// <param name="evenRow">The even row.</param>
            /// <param name="oddRow">The odd row.</param>
            /// <param name="selection">The selection.</param>
            /// <param name="focus">The focus.</param>
            /// <param name="backColor">Color of the back.</param>
            /// <exception cref="ArgumentNullException"><c>ArgumentNullException</c>.</exception>
            public ThemeAppearance(Appearance columnNormal, Appearance columnHover, Appearance columnPressed, Appearance groupPanel, Appearance rowSelector, Appearance evenRow, Appearance oddRow, Color selection, Color focus, Color backColor)
                : this(columnNormal, columnHover, columnPressed, groupPanel, rowSelector, evenRow, oddRow, selection, focus, backColor, null)
            {
            }

            /// <summary>
            /// Wraps the passed Appearance instances directly rather than copying them. The
            /// callback may be null.
            /// </summary>
            internal ThemeAppearance(Appearance columnNormal, Appearance columnHover, Appearance columnPressed, Appearance groupPanel, Appearance rowSelector, Appearance evenRow, Appearance oddRow, Color selection, Color focus, Color backColor, ProxyAppearance.CallBack callback)
            {
                if (columnPressed == null)
                {
                    throw new ArgumentNullException("columnNormal");
                }

                if (columnHover == null)
                {
                    throw new ArgumentNullException("columnHover");
                }

                if (columnPressed == null)
                {
                    throw new ArgumentNullException("columnPressed");
                }

                if (groupPanel == null)
                {
                    throw new ArgumentNullException("groupPanel");
                }

                if (rowSelector == null)
                {
                    throw new ArgumentNullException("rowSelector");
                }

                if (evenRow == null)
                {
                    throw new ArgumentNullException("evenRow");
                }

                if (oddRow == null)
                {
                    throw new ArgumentNullException("oddRow");
                }

                // Proxies are built only after all null checks, so a failed argument leaves no
                // half-built state.
                _columnNormal = new ProxyAppearance(columnNormal, callback);
                _columnHover = new ProxyAppearance(columnHover, callback);
                _columnPressed = new ProxyAppearance(columnPressed, callback);
                _groupPanel = new ProxyAppearance(groupPanel, callback);
                _rowSelector = new ProxyAppearance(rowSelector, callback);
                _evenRow = new ProxyAppearance(evenRow, callback);
                _oddRow = new ProxyAppearance(oddRow, callback);
                _selection = selection;
                _focus = focus;

                _callback = callback;
                _backColor = backColor;
            }

            #endregion

            #region Public members

            /// <summary>
            /// Gets or sets the column normal appearance.
            /// </summary>
            /// <value>The column normal appearance.</value>
            public Appearance ColumnNormal
            {
                get { return _columnNormal; }
                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }

                    // Updates the existing proxy rather than replacing it, so anyone holding the
                    // getter's result sees the change. Null is rejected.
                    _columnNormal.Update(value);
                }
            }

            /// <summary>
            /// Gets or sets the column pressed appearance.
            /// </summary>
            /// <value>The column pressed appearance.</value>
            public Appearance ColumnPressed
            {
                get { return _columnPressed; }

                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }

                    _columnPressed.Update(value);
                }
            }

            /// <summary>
            /// Gets or sets the appearance of the column when it is in hover state.
            /// </summary>
            /// <value>The appearance of the column hover.</value>
            public Appearance ColumnHover
            {
                get { return _columnHover; }

                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }

                    _columnHover.Update(value);
                }
            }

            /// <summary>
            /// Gets or sets the appearance of the group panel.
            /// </summary>
            /// <value>The appearance of the group panel.</value>
            public Appearance GroupPanel
            {
                get { return _groupPanel; }
                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }

                    _groupPanel.Update(value);
                }
            }

            /// <summary>
            /// Gets or sets the appearance of the row selector.
            /// </summary>
            /// <value>The appearance of the row selector.</value>
            public Appearance RowSelector
            {
                get { return _rowSelector; }
                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }

                    _rowSelector.Update(value);
                }
            }

            /// <summary>
            /// Gets or sets the appearance of the even row.
            /// </summary>
            /// <value>The appearance of the even row.</value>
            public Appearance EvenRow
            {
                get { return _evenRow; }
                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }

                    _evenRow.Update(value);
                }
            }

            /// <summary>
            /// Gets or sets the appearance of the odd row.
            /// </summary>
            /// <value>The appearance of the odd row.</value>
            public Appearance OddRow
            {
                get { return _oddRow; }
                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException();
                    }

                    _oddRow.Update(value);
                }
            }

            /// <summary>
            /// Gets or sets the color of the grid selection.
            /// </summary>
            /// <value>The color of the selection.</value>
            public Color Selection
            {
                get { return _selection; }
                set
                {
                    // The callback runs only when the colour actually changes; assigning the same
                    // colour is silent.
                    if (!Equals(_selection, value))
                    {
                        _selection = value;
                        if (_callback != null) _callback();
                    }
                }
            }

            /// <summary>
            /// Gets or sets the color of the grid focus.
            /// </summary>
            /// <value>The color of the focus.</value>
            public Color Focus
            {
                get { return _focus; }
                set
                {
                    if (!Equals(_focus, value))
                    {
                        _focus = value;
                        if (_callback != null) _callback();
                    }
                }
            }

            /// <summary>
            /// Gets or sets the color of the background for Grid.
            /// </summary>
            /// <value>The color of the back.</value>
            public Color BackColor
            {
                get { return _backColor; }
                set
                {
                    if (!Equals(_backColor, value))
                    {
                        _backColor = value;
                        if (_callback != null) _callback();
                    }
                }
            }

            /// <summary>
            /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
            /// </summary>
            /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
            /// <returns>
            /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
            /// </returns>
            public override bool Equals(object obj)
            {
                // Compares every appearance and colour by value through their Equals. Any object
                // that is not a ThemeAppearance, including null, is unequal.
                ThemeAppearance appearance = obj as ThemeAppearance;

                return appearance != null
                       && Equals(appearance.ColumnNormal, ColumnNormal)
                       && Equals(appearance.ColumnPressed, ColumnPressed)
                       && Equals(appearance.ColumnHover, ColumnHover)
                       && Equals(appearance.GroupPanel, GroupPanel)
                       && Equals(appearance.RowSelector, RowSelector)
                       && Equals(appearance.EvenRow, EvenRow)
                       && Equals(appearance.OddRow, OddRow)
                       && Equals(appearance.Selection, Selection)
                       && Equals(appearance.Focus, Focus)
                       && Equals(appearance.BackColor, BackColor);

            }

            /// <summary>
            /// Serves as a hash function for a particular type. 
            /// </summary>
            /// <returns>
            /// A hash code for the current <see cref="T:System.Object"/>.
            /// </returns>
            public override int GetHashCode()
            {
                // Unchecked lets the multiply by 397 wrap instead of throwing on overflow. Only
                // the normal and pressed column appearances feed the hash.
                unchecked
                {
                    return ((_columnNormal != null ? _columnNormal.GetHashCode() : 0)*397) ^
                           (_columnPressed != null ? _columnPressed.GetHashCode() : 0);
                }
            }

            #endregion

            #region Design time members

            /// <summary>
            /// The designer persists an appearance only after its setter has been called through
            /// the proxy.
            /// </summary>
            private bool ShouldSerializeColumnNormal()
            {
                return _columnNormal.SetterCalled;
            }

            private bool ShouldSerializeColumnPressed()
            {
                return _columnPressed.SetterCalled;
            }

            private bool ShouldSerializeColumnHover()
            {
                return _columnHover.SetterCalled;
            }

            private bool ShouldSerializeGroupPanel()
            {
                return _groupPanel.SetterCalled;
            }

            private bool ShouldSerializeRowSelector()
            {
                return _rowSelector.SetterCalled;
            }

            private bool ShouldSerializeEvenRow()
            {
                return _evenRow.SetterCalled;
            }

            private bool ShouldSerializeOddRow()
            {
                return _oddRow.SetterCalled;
            }

            /// <summary>
            /// Colours are persisted only when they differ from the Preferences defaults that the
            /// parameterless constructor uses.
            /// </summary>
            private bool ShouldSerializeSelection()
            {
                return !Equals(this.Selection, Preferences.Grid.SelectionColor);
            }

            private bool ShouldSerializeFocus()
            {
                return !Equals(this.Focus, Preferences.Grid.FocusColor);
            }

            private bool ShouldSerializeBackColor()
            {
                return !Equals(this.BackColor, Preferences.Grid.BackColor);
            }

            #endregion
        }
    }
}
