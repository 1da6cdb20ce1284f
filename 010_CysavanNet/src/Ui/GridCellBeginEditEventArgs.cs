using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using Cysavan.Net.Editors;
using Cysavan.Net.Internal.EditInPlace;
using UITypeEditorEditStyle = System.Drawing.Design.UITypeEditorEditStyle;
using Cysavan.Net.Data;

namespace Cysavan.Net.Ui
{
	/// <summary>
	/// Represents a set of data required to start editing a cell.
	/// </summary>
	/// <remarks>This argument is passed to the <see cref="Grid.BeginCellEdit">BeginCellEdit</see> event</remarks>
	public sealed class GridCellBeginEditEventArgs : EventArgs
	{
		/// <summary>Indicates the cell that is going to enter edit mode.</summary>
		private readonly Cell _cell;
		/// <summary>A <see cref="Grid">Grid</see> object that the automatically created <see cref="WindowsFormsEditorService"/> will use.</summary>
		private readonly Grid _grid;
		private UITypeEditor _editor;
		private bool _handled;
		private Point _location;
		private StartEditReason _reason;

		public GridCellBeginEditEventArgs(Grid grid, Cell cell, StartEditReason reason, UITypeEditor editor, Point location)
		{
			_cell = cell;
			_grid = grid;
			_reason = reason;
			_editor = editor;
			_location = location;
		}

		/// <summary>Indicates the <see cref="Grid">Grid</see> object that the automatically created service will use.</summary>
		public Grid Grid { get { return _grid; } }

		/// <summary>Indicates the cell that is going to enter edit mode.</summary>
		public Cell Cell { get { return _cell; } }

		/// <summary>Indicates reason why a cell is going to enter edit mode.</summary>
		public StartEditReason Reason { get { return _reason; } set { _reason = value; } }

		/// <summary>Indicates the editor which will be used to edit the cell.</summary>
		/// <remarks>Since the event still isn't dispatched (until it returns) you may modify the value according to your purposes.</remarks>
		public UITypeEditor Editor { get { return _editor; } set { _editor = value; } }

		public Point Location
		{
			get { return _location; }
			set { _location = value; }
		}

		public bool Handled { get { return _handled; } set { _handled = value; } }

		/// <summary>This method does the task of editing a cell, what the event is raised for.</summary>
		public void DoBeginEdit()
		{
			EventHandler parentActivated = (e, g) =>
			{
				if (!_grid.IsDisposed)
					_grid._impl.StopEdit();
			};
			ValidateCellEventArgs validationArguments = null;
			StopEditReason? reason = null;

			while (validationArguments == null || validationArguments.Action == ValidateCellAction.RestartEdit)
			{
				reason = null;
				//before start validating clear any previous validation context
				_cell.ClearValidationContext();

				Form parent = null;

				EventHandler tempParentActivated = parentActivated;

				try
				{
					using (var ezv = new WindowsFormsEditorService(_grid, _editor, _cell.VirtualBounds,
						false, _cell, _grid.EditInPlace.NavigationEnabled, _grid._impl.IsRightToLeft,
						_grid.Theme != null ? _grid.Theme.Renderers.GridRenderer.Appearance.Editor : null))
					{
						{
							for (Control c = _grid.Parent; c != null; c = c.Parent)
							{
								if ((parent = c as Form) != null)
									break;
							}

							if (parent != null)
								parent.Activated += tempParentActivated;

							_grid._impl.editorService = ezv;
							_grid._impl._editingCell = _cell;
							_cell.Row.Focused = true;
							if (_grid.FocusSettings.Mode == FocusMode.Cell)
								_cell.Column.Focused = true;

							if (_editor == null)
							{
								IDataField df = _cell.DataField;
								if (df != null)
								{
									if (df.FieldType == typeof(string) || df.FieldType == typeof(StringBuilder))
										_editor = new ConvertibleValueEditor();
								}
							}

							var uiTypeEditorEx = _editor as UITypeEditorEx;
							if (uiTypeEditorEx != null)
							{
								uiTypeEditorEx.EditCell(ezv, _cell, _reason);
							}
							else
							{
								UITypeEditorEditStyle editStyle = _editor != null
									? _editor.GetEditStyle(ezv)
									: UITypeEditorEditStyle.None;
								// A user want have ability to modify a cell value via opening a drop-down list.
								// We may provide this consequence only via clicking over a magic button at the right
								// border of the cell. This condition tries to guess we have to accept the drop-down event or close it.
								if (_grid.EditInPlace.DropDownTextEditor)
								{
									if (editStyle == UITypeEditorEditStyle.DropDown || editStyle == UITypeEditorEditStyle.Modal)
									{
										int verticalScrollbarWidth = Math.Min(SystemInformation.VerticalScrollBarWidth, _cell.VirtualBounds.Width);
										Rectangle buttonBounds = _cell.VirtualBounds;
										buttonBounds.X = buttonBounds.Right - verticalScrollbarWidth;
										buttonBounds.Width = verticalScrollbarWidth;
										if (!buttonBounds.Contains(_location))
										{
											editStyle = UITypeEditorEditStyle.None;
										}
									}
								}

								switch (editStyle)
								{
									case UITypeEditorEditStyle.None:
									case UITypeEditorEditStyle.Modal:
									case UITypeEditorEditStyle.DropDown:
										if (_editor != null)
										{
											object value = _cell.Value;
											
											_cell.Invalidate();
											object val1 = _editor.EditValue(ezv, (value));
									// Is disposed is used because grid at it's Column.WidthModified is called during the editor is shown or running
									if (!_grid.IsDisposed)
											{
												_cell.Invalidate();
												if (val1 != value)
												{
													_cell.Value = val1;
													if ((_grid.EditInPlace.AdjustAfterEdit) && (_cell.Column != null) && (_cell.Column.Width < _cell.OptimalWidth))
														_cell.Column.Width = _cell.OptimalWidth;
												}
											}
										}
										break;
								}
							}

							_grid._impl._editingCell = null;
							_cell.Invalidate();

							if (!_grid.IsDisposed)
								_grid._impl.MouseManager.SetHotCell(_grid.HitTests.CellTest(_grid.PointToClient(Cursor.Position)));
							validationArguments = _cell.ValidationContext;

							if (validationArguments != null && validationArguments.Exception != null)
							{
								validationArguments = new ValidateCellEventArgs(_grid, _cell, validationArguments.Exception.Message, null, validationArguments.Exception);

								_grid._impl.FireValidateCell(validationArguments);
							}

							reason = ezv.StopEditReason;
						}
					}
				}
				catch (Exception exception)
				{
					validationArguments = new ValidateCellEventArgs(_grid, _cell, exception.Message, null, exception);
					_grid._impl.FireValidateCell(validationArguments);

					if (_grid != null && _grid.Tooltips.CellMessageImageEnabled)
						_cell.TooltipMessage = exception.ToString();
					else
						throw;
				}
				finally
				{
					if (parent != null)
						parent.Activated -= tempParentActivated;
					_grid._impl.editorService = null;
					_grid._impl._editingCell = null;
				}

				_grid.Tooltips.HideTooltip();
				_cell.TooltipMessage = validationArguments != null ? validationArguments.ErrorText : string.Empty;

				if (validationArguments == null || !ValidateCellAction.RestartEdit.Equals(validationArguments.Action))
				{
					break;
				}
			}

			if (validationArguments != null)
			{
				if (validationArguments.Action == ValidateCellAction.StopEdit)
				{
					reason = StopEditReason.UserStop;
				}
			}

			if (reason != null)
				_grid._impl.FireCellEndEdit(_cell, reason.Value, _editor);
		}
	}
}
