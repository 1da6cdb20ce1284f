/*
 * Defines nested helper types of the grid: data-connection flags, lookups that map a data object
 * or a datasource index to rows, drag-and-drop settings with value equality, and a snapshot of
 * appearance settings that can be saved and loaded. The row lookups all follow one pattern: the
 * work goes into a closure that writes a captured local, and when the grid's dispatcher reports
 * SynchronizationRequired the closure is wrapped in a DelegateTask and passed to SyncDispatch;
 * otherwise the same work runs directly on the calling thread. Among the settings setters here,
 * only AllowNew calls back into the grid when changed; the others only store a field. The
 * appearance snapshot turns an appearance into invariant strings and flags once, at construction.
 * It then round-trips either through ISerializable, which writes every value, or through XML
 * attributes, which leave out defaults.
 */
namespace Cysavan.Net.Ui
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime;
	using System.Runtime.Serialization;
	using System.Windows.Forms;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	using Design;
	using Exceptions;
	using Internal.Licensing;
	using Threading;
	using TypeConverters;

	partial class Grid
	{
		#region GridDataConnection

		/// <summary>
		/// Holds properties of the connection between the grid and the datasource.
		/// </summary>
		[TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
		public sealed class GridDataConnection
		{
			/// <summary>
			/// Defaults to false, while edit and new default to true, matching each property's
			/// DefaultValue attribute. The three flags are internal, so grid code in the same
			/// assembly can read them without going through the properties.
			/// </summary>
			internal bool _allowRemove;

			internal bool _allowEdit = true;

			internal bool _allowNew = true;

			private readonly Grid _grid;

			/// <summary>
			/// Only code in this assembly can create this object; the grid reference is needed so
			/// AllowNew and FindRow can reach the grid's implementation, datasource and rows.
			/// </summary>
			internal GridDataConnection(Grid grid)
			{
				_grid = grid;
			}

			[Description("Specifies whether the grid should handle BindingManagerBase.CurrentChanged event that causes selection changing and ensures the current row visible")]
			[Browsable(false)]
			[DefaultValue(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[Obsolete]
			public bool HandleCurrentChangedEvent
			{
				// Hidden and obsolete: the getter always returns false and the setter discards the
				// value, so assignments compile but change nothing.
				get
				{
					return false;
				}

				set
				{
				}
			}

			[Description("Specifies whether you can update items in the datasource")]
			[DefaultValue(true)]
			public bool AllowEdit
			{
				get
				{
					return _allowEdit;
				}

				set
				{
					_allowEdit = value;
				}
			}

			[Description("Specifies whether a new row should always be added to the end of the grid regardless of value in the ListChangedEventArgs")]
			[Browsable(false)]
			[DefaultValue(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[Obsolete]
			public bool AddNewRowToEnd { get { return true; } set { } }

			[Description("Specifies whether you can add items to the datasource")]
			[DefaultValue(true)]
			public bool AllowNew
			{
				get
				{
					return _allowNew;
				}

				set
				{
					// The change check means assigning the current value again does not call
					// UpdateBindingListAddHandler. The field is written before that call, so any
					// read of AllowNew during the call sees the new value.
					if (_allowNew != value)
					{
						_allowNew = value;
						_grid._impl.UpdateBindingListAddHandler(_grid.DataSource, _grid.DataMember);
					}
				}
			}

			[Description("Specifies whether you can remove items from the datasource")]
			[DefaultValue(false)]
			public bool AllowRemove
			{
				get
				{
					return _allowRemove;
				}

				set
				{
					_allowRemove = value;
				}
			}

			/// <summary>
			/// Returns a row at the specified index in the grid's datasource.
			/// </summary>
			/// <param name="indexInDataSource">The index of the row</param>
			/// <returns>A row at the specified index in the grid's datasource</returns>
			[Obsolete("Use Grid.DataSourceRows instead")]
			public Row FindRow(int indexInDataSource)
			{
				// Stays null when the index is outside the datasource rows. For example, with 3
				// rows, index 2 gives the last row, and index 3 or -1 gives null. The closure
				// assigns this captured local, and the method returns it after dispatch.
				Row row = null;
				DelegateTask.CallBack callback = delegate
				{
					IList<Row> rows = _grid.DataSourceRows;
					row = indexInDataSource >= 0 && indexInDataSource < rows.Count ? rows[indexInDataSource] : null;
				};

				// Both branches run the same bounds-checked lookup: through the dispatcher when
				// synchronization is required, inline otherwise.
				if (_grid._impl._dispatcher.SynchronizationRequired)
				{
					_grid._impl._dispatcher.SyncDispatch(new DelegateTask(callback));
				}
				else
				{
					IList<Row> rows = _grid.DataSourceRows;
					row = indexInDataSource >= 0 && indexInDataSource < rows.Count ? rows[indexInDataSource] : null;
				}

				return row;
			}
		}
		#endregion

		#region GridDataObjects

		/// <summary>
		/// Provides more powerful techniques to manipulate with grid data rows.
		/// Use this property when you work with data rows that do not implement the INotifyPropertyChanged interface.
		/// </summary>
		public sealed class GridDataObjects
		{
			private readonly Grid grid;

			internal GridDataObjects(Grid grid)
			{
				this.grid = grid;
			}

			/// <summary>
			/// Rejects value types before any lookup, so passing a boxed int such as 5 goes to
			/// ExceptionManager.Throw, while a string or null is allowed through because neither is
			/// a ValueType. The match itself is done by ScrollableContext.FindFirstRow, and the
			/// result is null if the closure never assigns it.
			/// </summary>
			public Row FindFirstRow(object dataObject)
			{
				if (dataObject is ValueType)
				{
					ExceptionManager.Throw(ArgumentExceptionType.CanNotBeOfValueType);
				}

				Row resultRow = null;
				DelegateTask.CallBack callback = delegate
				{ resultRow = grid._impl.ScrollableContext.FindFirstRow(dataObject); };

				// Same dispatch pattern as FindRow: the closure writes resultRow when the work has
				// to be marshalled, and the else branch repeats the call inline.
				if (grid._impl._dispatcher.SynchronizationRequired)
				{
					grid._impl._dispatcher.SyncDispatch(new DelegateTask(callback));
				}
				else
				{
					resultRow = grid._impl.ScrollableContext.FindFirstRow(dataObject);
				}
				return resultRow;
			}

			/// <summary>
			/// Applies the same value-type check as FindFirstRow but returns every row that
			/// ScrollableContext.Find reports for the object. The result list is returned as that
			/// call produced it.
			/// </summary>
			public IList<Row> Find(object dataObject)
			{
				if (dataObject is ValueType)
				{
					ExceptionManager.Throw(ArgumentExceptionType.CanNotBeOfValueType);
				}

				IList<Row> resultRows = null;
				DelegateTask.CallBack callback = delegate
				{ resultRows = grid._impl.ScrollableContext.Find(dataObject); };

				if (grid._impl._dispatcher.SynchronizationRequired)
				{
					grid._impl._dispatcher.SyncDispatch(new DelegateTask(callback));
				}
				else
				{
					resultRows = grid._impl.ScrollableContext.Find(dataObject);
				}
				return resultRows;
			}
		}
		#endregion

		#region GridDragAndDrop

		/// <summary>
		/// Contains grid's drag & drop configuration.
		/// When Enabled property is true the grid allows the user to move rows.
		/// In this case the grid binds with IBindingList.ListChanged event or data rows. The grid releases these bindings when Dispose is called.
		/// </summary>
		[TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
		public class GridDragAndDrop
		{
			/// <summary>
			/// Drag and drop is off by default. The other options keep their values whether or not
			/// it is enabled.
			/// </summary>
			private bool _enabled;

			private bool _expandTargetRowAfterDropping = true;

			private bool _linkWithHierarchy = true;

			private bool _ensureVisibleDroppingRow = true;

			/// <summary>
			/// By default the grid allows Copy, Move and Link in both directions, but not Scroll.
			/// These match the DefaultValue attributes, so a designer leaves the properties
			/// unserialized while they keep these values.
			/// </summary>
			private DragDropEffects _allowedDropEffects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;

			private DragDropEffects _allowedDragEffects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;

			private GridDropMode _dropMode = GridDropMode.FlatAndAsChild;

			/// <summary>
			/// Unlike the other settings classes in this file, it keeps no reference to a grid and
			/// is not sealed. Its values only take effect where grid code reads them.
			/// </summary>
			internal GridDragAndDrop()
			{
			}

			[DefaultValue(false)]
			[Description("Indicates whether the user can drag the content from the grid")]
			public bool Enabled
			{
				get
				{
					return _enabled;
				}

				set
				{
					_enabled = value;
				}
			}

			[DefaultValue(true)]
			[Description("Indicates whether the target row should be expanded when the content is added as child to this row")]
			public bool ExpandTargetRowAfterDropping
			{
				get
				{
					return _expandTargetRowAfterDropping;
				}

				set
				{
					_expandTargetRowAfterDropping = value;
				}
			}

			[DefaultValue(true)]
			[Description("Indicates whether the content should be linked with the whole hierarchy")]
			public bool LinkWithHierarchy
			{
				get
				{
					return _linkWithHierarchy;
				}

				set
				{
					_linkWithHierarchy = value;
				}
			}

			[DefaultValue(true)]
			[Description("Indicates that after the drag & drop operation the target row should remain in the visible area of the grid")]
			public bool EnsureVisibleDroppingRow
			{
				get
				{
					return _ensureVisibleDroppingRow;
				}

				set
				{
					_ensureVisibleDroppingRow = value;
				}
			}

			[Description("DragDrop effects permitted by the source grid")]
			[DefaultValue(DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link)]
			public DragDropEffects AllowedDragEffects
			{
				get
				{
					return _allowedDragEffects;
				}

				set
				{
					_allowedDragEffects = value;
				}
			}

			[Description("DragDrop effects permitted by the target grid")]
			[DefaultValue(DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link)]
			public DragDropEffects AllowedDropEffects
			{
				get
				{
					return _allowedDropEffects;
				}

				set
				{
					_allowedDropEffects = value;
				}
			}

			[DefaultValue(GridDropMode.FlatAndAsChild)]
			[Description("Indicates how the content should be added to the grid during drag and drop operation")]
			public GridDropMode DropMode
			{
				get
				{
					return _dropMode;
				}

				set
				{
					_dropMode = value;
				}
			}

			/// <summary>
			/// Does nothing for a null source. Otherwise it copies all seven settings through the
			/// property setters, the same seven fields that Equals and GetHashCode use. A new
			/// setting must be added to all three methods to keep copies equal to their source.
			/// </summary>
			internal void CopySettingsFrom(GridDragAndDrop o)
			{
				if (o != null)
				{
					Enabled = o.Enabled;
					ExpandTargetRowAfterDropping = o.ExpandTargetRowAfterDropping;
					LinkWithHierarchy = o.LinkWithHierarchy;
					EnsureVisibleDroppingRow = o.EnsureVisibleDroppingRow;
					AllowedDragEffects = o.AllowedDragEffects;
					AllowedDropEffects = o.AllowedDropEffects;
					DropMode = o.DropMode;
				}
			}

			/// <summary>
			/// Value equality over every field. Null or an object of another type gives false, but
			/// because of the "as" cast, an instance of a derived class with the same field values
			/// compares equal.
			/// </summary>
			public override bool Equals(Object obj)
			{
				GridDragAndDrop val = obj as GridDragAndDrop;
				return val != null
						&& val._enabled.Equals(_enabled)
						&& val._expandTargetRowAfterDropping.Equals(_expandTargetRowAfterDropping)
						&& val._linkWithHierarchy.Equals(_linkWithHierarchy)
						&& val._ensureVisibleDroppingRow.Equals(_ensureVisibleDroppingRow)
						&& _allowedDropEffects.Equals(val._allowedDropEffects)
						&& _allowedDragEffects.Equals(val._allowedDragEffects)
						&& _dropMode.Equals(val._dropMode);
			}

			/// <summary>
			/// Combines the same seven fields that Equals compares by multiplying by 397 and
			/// XOR-ing, so equal settings give equal hashes. Trace with enabled false, then expand
			/// true, then link true: false hashes to 0, then 0*397 ^ 1 = 1, then 1*397 ^ 1 = 396.
			/// Overflow wraps in the default unchecked context.
			/// </summary>
			public override int GetHashCode()
			{
				int result = _enabled.GetHashCode();
				result = result * 397 ^ _expandTargetRowAfterDropping.GetHashCode();
				result = result * 397 ^ _linkWithHierarchy.GetHashCode();
				result = result * 397 ^ _ensureVisibleDroppingRow.GetHashCode();
				result = result * 397 ^ _allowedDropEffects.GetHashCode();
				result = result * 397 ^ _allowedDragEffects.GetHashCode();
				result = result * 397 ^ _dropMode.GetHashCode();
				return result;
			}
		}
		#endregion

		#region GridEditInPlace

		[TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
		public sealed partial class GridEditInPlace
		{
			private bool alwaysShowDropButtons;

			private readonly Grid owner;
		}
		#endregion

		#region GridAppearanceSerializationState

		/// <summary>
		/// Stores appearance as invariant strings plus line flags. A null string field means the
		/// value did not need saving: the appearance reported nothing to serialize, or a line color
		/// was LightGray.
		/// </summary>
		public class GridAppearanceSerializationState : ISerializable, IXmlSerializable
		{
			private string _evenRowAppearance;
			private string _oddRowAppearance;
			private string _groupRowAppearance;
			private string _groupPanelAppearance;
			private string _columnPanelAppearance;
			private bool _verticalLines;
			private bool _horizontalLines;
			private string _verticalLinesColor;
			private string _horizontalLinesColor;
			private bool _verticalFullSizeLines;
			/// <summary>
			/// The only flag that starts as true. ReadXml falls back to true for it, and WriteXml
			/// writes it only when it is false.
			/// </summary>
			private bool _horizontalFullSizeLines = true;

			internal GridAppearanceSerializationState(GridAppearance appearance)
			{
				// Each row and panel appearance is converted only when its ShouldSerialize method
				// returns true; otherwise the field is null and ReadXml leaves it null.
				_evenRowAppearance = appearance.ShouldSerializeEvenRows() ? _appearanceConverter.ConvertToInvariantString(appearance.EvenRows) : null;
				_oddRowAppearance = appearance.ShouldSerializeOddRows() ? _appearanceConverter.ConvertToInvariantString(appearance.OddRows) : null;
				_groupRowAppearance = appearance.ShouldSerializeGroupRows() ? _appearanceConverter.ConvertToInvariantString(appearance.GroupRows) : null;
				_groupPanelAppearance = appearance.ShouldSerializeGroupPanel() ? _appearanceConverter.ConvertToInvariantString(appearance.GroupPanel) : null;
				_columnPanelAppearance = appearance.ShouldSerializeColumnPanel() ? _appearanceConverter.ConvertToInvariantString(appearance.ColumnPanel) : null;
				// Line colors are stored only when they differ from LightGray. For example, a red
				// vertical line color becomes the converter's invariant name for red, while
				// LightGray leaves the field null.
				_verticalLinesColor = !appearance.VerticalLinesColor.Equals(Color.LightGray) ? _colorConverter.ConvertToInvariantString(appearance.VerticalLinesColor) : null;
				_horizontalLinesColor = !appearance.HorizontalLinesColor.Equals(Color.LightGray) ? _colorConverter.ConvertToInvariantString(appearance.HorizontalLinesColor) : null;
				_horizontalLinesColor = !appearance.HorizontalLinesColor.Equals(Color.LightGray) ? _colorConverter.ConvertToInvariantString(appearance.HorizontalLinesColor) : null;
				// The four line flags are copied as they are, with no default check; leaving out
				// default values happens later, in WriteXml.
				_verticalLines = appearance.VerticalLines;
				_horizontalLines = appearance.HorizontalLines;
				_verticalFullSizeLines = appearance.VerticalFullSizeLines;
				_horizontalFullSizeLines = appearance.HorizontalFullSizeLines;
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="GridAppearanceSerializationState" /> class.
			/// </summary>
			public GridAppearanceSerializationState()
			{
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="GridAppearanceSerializationState" /> class.
			/// </summary>
			protected internal GridAppearanceSerializationState(SerializationInfo info, StreamingContext context)
			{
				// Reads exactly the eleven keys that GetObjectData writes, so any key renamed or
				// added in one method must change in the other as well.
				_evenRowAppearance = info.GetString("_evenRowAppearance");
				_oddRowAppearance = info.GetString("_oddRowAppearance");
				_groupRowAppearance = info.GetString("_groupRowAppearance");
				_groupPanelAppearance = info.GetString("_groupPanelAppearance");
				_columnPanelAppearance = info.GetString("_columnPanelAppearance");
				_verticalLines = info.GetBoolean("_verticalLines");
				_horizontalLines = info.GetBoolean("_horizontalLines");
				_verticalLinesColor = info.GetString("_verticalLinesColor");
				_horizontalLinesColor = info.GetString("_horizontalLinesColor");
				_verticalFullSizeLines = info.GetBoolean("_verticalFullSizeLines");
				_horizontalFullSizeLines = info.GetBoolean("_horizontalFullSizeLines");
			}

			internal string EvenRowAppearance
			{
				get
				{
					return _evenRowAppearance;
				}
			}

			internal string OddRowAppearance
			{
				get
				{
					return _oddRowAppearance;
				}
			}

			internal string GroupRowAppearance
			{
				get
				{
					return _groupRowAppearance;
				}
			}

			internal string GroupPanelAppearance
			{
				get
				{
					return _groupPanelAppearance;
				}
			}

			internal string ColumnPanelAppearance
			{
				get
				{
					return _columnPanelAppearance;
				}
			}

			internal bool VerticalLines
			{
				get
				{
					return _verticalLines;
				}
			}

			internal bool HorizontalLines
			{
				get
				{
					return _horizontalLines;
				}
			}

			internal string VerticalLinesColor
			{
				get
				{
					return _verticalLinesColor;
				}
			}

			internal string HorizontalLinesColor
			{
				get
				{
					return _horizontalLinesColor;
				}
			}

			internal bool VerticalFullSizeLines
			{
				get
				{
					return _verticalFullSizeLines;
				}
			}

			internal bool HorizontalFullSizeLines
			{
				get
				{
					return _horizontalFullSizeLines;
				}
			}


			#region ISerializable (other serialization methods)
			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				// Writes all eleven values, nulls included, unlike WriteXml, which leaves out
				// empty strings and default flags.
				info.AddValue("_evenRowAppearance", _evenRowAppearance);
				info.AddValue("_oddRowAppearance", _oddRowAppearance);
				info.AddValue("_groupRowAppearance", _groupRowAppearance);
				info.AddValue("_groupPanelAppearance", _groupPanelAppearance);
				info.AddValue("_columnPanelAppearance", _columnPanelAppearance);
				info.AddValue("_verticalLines", _verticalLines);
				info.AddValue("_horizontalLines", _horizontalLines);
				info.AddValue("_verticalLinesColor", _verticalLinesColor);
				info.AddValue("_horizontalLinesColor", _horizontalLinesColor);
				info.AddValue("_verticalFullSizeLines", _verticalFullSizeLines);
				info.AddValue("_horizontalFullSizeLines", _horizontalFullSizeLines);
			}
			#endregion

			/// <summary>
			/// Shared static converters used only by the appearance constructor. Static
			/// initializers run before any instance is constructed, so both are ready when that
			/// constructor runs.
			/// </summary>
			private static readonly TypeConverter _appearanceConverter = new AppearanceConverter();
			private static readonly TypeConverter _colorConverter = TypeDescriptor.GetConverter(typeof(Color));

			#region IXmlSerializable (XML serialization methods)
			public XmlSchema GetSchema()
			{
				// No schema is provided; the state is carried only as attributes on one element.
				return null;
			}

			public void ReadXml(XmlReader reader)
			{
				// Reads attributes of the element the reader is on, by name. An attribute that is
				// absent yields null, which matches what the constructor stores for values that
				// did not need saving.
				_evenRowAppearance = reader["_evenRowAppearance"];
				_oddRowAppearance = reader["_oddRowAppearance"];
				_groupRowAppearance = reader["_groupRowAppearance"];
				_groupPanelAppearance = reader["_groupPanelAppearance"];
				_columnPanelAppearance = reader["_columnPanelAppearance"];
				_verticalLinesColor = reader["_verticalLinesColor"];
				_horizontalLinesColor = reader["_horizontalLinesColor"];
				// The second arguments mirror what WriteXml leaves out: false for the three flags
				// it writes only when true, and true for the full-size horizontal flag, which it
				// writes only when false.
				_verticalLines = ParseToBool(reader["_verticalLines"], false);
				_horizontalLines = ParseToBool(reader["_horizontalLines"], false);
				_verticalFullSizeLines = ParseToBool(reader["_verticalFullSizeLines"], false);
				_horizontalFullSizeLines = ParseToBool(reader["_horizontalFullSizeLines"], true);
			}

			public void WriteXml(XmlWriter writer)
			{
				// String values are written only when non-empty, and flags only when they differ
				// from their defaults. A state built from an all-default appearance therefore
				// writes an element with no attributes, and reading that back restores the same
				// defaults. Flags are formatted with the invariant culture.
				if (!string.IsNullOrEmpty(_evenRowAppearance))
					writer.WriteAttributeString("_evenRowAppearance", _evenRowAppearance);
				if (!string.IsNullOrEmpty(_oddRowAppearance))
					writer.WriteAttributeString("_oddRowAppearance", _oddRowAppearance);
				if (!string.IsNullOrEmpty(_groupRowAppearance))
					writer.WriteAttributeString("_groupRowAppearance", _groupRowAppearance);
				if (!string.IsNullOrEmpty(_groupPanelAppearance))
					writer.WriteAttributeString("_groupPanelAppearance", _groupPanelAppearance);
				if (!string.IsNullOrEmpty(_columnPanelAppearance))
					writer.WriteAttributeString("_columnPanelAppearance", _columnPanelAppearance);
				if (!string.IsNullOrEmpty(_verticalLinesColor))
					writer.WriteAttributeString("_verticalLinesColor", _verticalLinesColor);
				if (!string.IsNullOrEmpty(_horizontalLinesColor))
					writer.WriteAttributeString("_horizontalLinesColor", _horizontalLinesColor);
				if (_verticalLines)
					writer.WriteAttributeString("_verticalLines", _verticalLines.ToString(System.Globalization.CultureInfo.InvariantCulture));
				if (_horizontalLines)
					writer.WriteAttributeString("_horizontalLines", _horizontalLines.ToString(System.Globalization.CultureInfo.InvariantCulture));
				if (_verticalFullSizeLines)
					writer.WriteAttributeString("_verticalFullSizeLines", _verticalFullSizeLines.ToString(System.Globalization.CultureInfo.InvariantCulture));
				if (!_horizontalFullSizeLines)
					writer.WriteAttributeString("_horizontalFullSizeLines", _horizontalFullSizeLines.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			#endregion
		}
		#endregion
	}
}
