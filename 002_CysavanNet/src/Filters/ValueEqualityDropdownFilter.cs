/*
 * Provides a drop-down editor that lists the distinct cell texts of one column, walking group rows
 * down to their leaves, and returns a filter keyed on the text the user picks. EditValue takes the
 * Column passed as the edited value and collects texts from the grid's nodes through
 * PopulateRecursively. It then shows a sorted list headed by an "All" entry and stores the choice
 * in _selectedText. The chosen text and the drop-down size are kept on the editor instance, so the
 * next call on the same instance starts from them. Picking "All" clears the choice, and EditValue
 * then returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Filters
{
    /// <summary>
    /// Defines the "equality" filtering behaviour for the <see cref="Column"/>
    /// </summary>
    public class ValueEqualityDropdownFilter : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A value that is not a Column leaves _column as set by an earlier call, so the filter
            // can still be rebuilt for that column.
            if (value is Column)
            {
                _column = (Column)value;
            }

            // Without an IWindowsFormsEditorService no list is shown, but the method still returns
            // a filter built from the previously stored selection.
            var editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (editorService != null)
            {
                var header = _column == null ? null : _column.Header;
                var grid = header == null ? null : header.Grid;
                if (grid != null)
                {
                    // populate the dictionary with unique values
                    var dic = new Dictionary<object, object>();
                    foreach (var node in grid.Nodes)
                    {
                        PopulateRecursively(node, dic);
                    }

                    using (var control = new ListBox())
                    {
                        // extract the node values
                        var values = new string[dic.Keys.Count];
                        // The dictionary keys are the cell texts added by PopulateRecursively, so
                        // each distinct text appears once in the list.
                        dic.Keys.CopyTo(values, 0);

                        var sortedList = new List<string>(values);
                        sortedList.Sort((x, y) => x.CompareTo(y));
                        control.Items.AddRange(sortedList.ToArray());
                        // "All" is inserted after sorting, so it stays at index 0 whatever the
                        // texts are.
                        control.Items.Insert(0, "(" + Localization.All + ")");

                        // This restores the previous choice. If that text is no longer among the
                        // items, SelectedItem stays null and the list falls back to "All".
                        control.SelectedItem = _selectedText;
                        if (control.SelectedItem == null)
                        {
                            control.SelectedIndex = 0;
                        }

                        // The handler is attached only after the initial selection is set. Setting
                        // SelectedItem or SelectedIndex raises SelectedIndexChanged, and attaching
                        // the handler earlier would call CloseDropDown before the drop-down
                        // opened.
                        control.SelectedIndexChanged += (e, i) =>
                                                              {
                                                                  if (control.SelectedIndex >= 0)
                                                                  {
                                                                      // Index 0 is the "All" entry, which maps to a null
                                                                      // selection and therefore to no filter.
                                                                      if (control.SelectedIndex > 0)
                                                                      {
                                                                          _selectedText = control.SelectedItem as string;
                                                                      }
                                                                      else
                                                                      {
                                                                          _selectedText = null;
                                                                      }

                                                                      editorService.CloseDropDown();
                                                                  }
                                                              };

                        // The first drop-down takes the column's width; later ones reuse the size
                        // stored after the user resized the list.
                        if (_size.HasValue)
                        {
                            control.Size = _size.Value;
                        }
                        else
                        {
                            // _column is not null here, because grid is reached only through
                            // _column.Header.
                            control.Width = _column.Width;
                        }

                        // DropDownControl does not return until the drop-down closes, so the size
                        // read afterwards reflects any resize by the user.
                        editorService.DropDownControl(control);

                        // remember the size after the user resizes the editor
                        _size = control.Size;
                    }
                }
            }

            // The filter is built from the selected text, and Filter compares it against
            // cell.Text, so it matches cells whose text equals that string.
            return _column == null || string.IsNullOrEmpty(_selectedText)
                       ? null
                       : new Filter(_column, _selectedText);
        }

        /// <summary>
        /// Group rows add nothing themselves and only recurse into their children. Leaf rows add
        /// the text of their _column cell once; rows without that cell add nothing.
        /// </summary>
        private void PopulateRecursively(Row row, IDictionary<object, object> dico)
        {
            if (row.IsGroup)
            {
                foreach (var child in row.Children)
                {
                    PopulateRecursively(child, dico);
                }
            }
            else
            {
                if (dico != null)
                {
                    var cell = row[_column.Id];
                    if (cell != null)
                    {
                        var text = cell.Text;
                        if (!dico.ContainsKey(text)) dico.Add(text, text);
                    }
                }
            }
        }

        /// <summary>
        /// Because the drop-down can be resized, EditValue stores the control's size after each
        /// use.
        /// </summary>
        public override bool IsDropDownResizable
        {
            get
            {
                return true;
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// The filter internal implementation
        /// </summary>
        private class Filter : IFilter
        {
            public Filter(Column column, object value)
            {
                _column = column;
                _value = value;
            }

            /// <summary>
            /// Returns false when the filter has no column.
            /// </summary>
            public bool IsFiltered(Row row)
            {
                if (_column != null)
                {
                    var cell = row[_column.Id];
                    if (cell != null)
                    {
                        // Rows whose text differs from the chosen one are hidden; rows without
                        // that cell stay visible.
                        return !Equals(cell.Text, _value);
                    }
                }

                return false;
            }

            /// <summary>
            /// Subscriptions are discarded, so this filter never notifies anyone. A different
            /// choice produces a new Filter from EditValue instead.
            /// </summary>
            public event System.EventHandler<EventArgs> FilterUpdated
            {
                add { }
                remove { }
            }

            /// <summary>
            /// Does nothing, because the filter's column and value are fixed when it is
            /// constructed.
            /// </summary>
            public void ResetFilter()
            {
            }

            private readonly Column _column;
            private readonly object _value;
        }

        /// <summary>
        /// This is the column from the most recent EditValue call that received a Column.
        /// </summary>
        private Column _column;
        /// <summary>
        /// A null value means "All" is chosen, which makes EditValue return no filter.
        /// </summary>
        private string _selectedText;
        /// <summary>
        /// Stays null until the first drop-down closes; after that it holds the user's last size.
        /// </summary>
        private Size? _size;
    }
}
