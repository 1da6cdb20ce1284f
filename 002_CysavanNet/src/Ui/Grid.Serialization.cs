/*
 * Captures a grid's persistent state as snapshot objects that can be saved through binary
 * ISerializable or through XML, and applies a saved appearance back to a live grid.
 * GridSerializationState holds the header states, the row selector settings and a
 * GridAppearanceSerializationState. In the binary form, the appearance keys sit flat beside the
 * grid's own keys. In the XML form, they are attributes on the same element, followed by a headers
 * child element. GridAppearance keeps the live look in proxies that call back into the grid
 * implementation. Its snapshot stores null for any value equal to its default, and the XML writers
 * then leave those out. GridHitTests maps a point to the row drawn under it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Cysavan.Net.Internal;
using Cysavan.Net.TypeConverters;

namespace Cysavan.Net.Ui
{
	partial class Grid
	{
		/// <summary>
		/// If you want to be able to save the state of a <see cref="Cysavan.Net.Ui.Grid"/> between your application sessions,
		/// then this class has to be used.
		/// </summary>
		[Serializable]
		[XmlRoot("CysavanNetGrid")]
		public class GridSerializationState : ISerializable, IXmlSerializable
		{
			/// <summary>
			/// Format number written under the key "ver" by both GetObjectData and WriteXml.
			/// </summary>
			private const int version = 1;
			/// <summary>
			/// Shared by every instance and created on the first ReadXml or WriteXml call; it reads
			/// and writes each header state as its own XML element.
			/// </summary>
			private static XmlSerializer HeaderSerializer;
			/// <summary>
			/// One entry per header. When captured from a Grid they are in the grid's header index
			/// order; after ReadXml they are sorted by Level.
			/// </summary>
			private readonly List<Header.HeaderSerializationState> _headerStates = new List<Header.HeaderSerializationState>();
			/// <summary>
			/// Set by every constructor, so GetObjectData, ReadXml and WriteXml can hand work to it
			/// without a null check.
			/// </summary>
			private GridAppearanceSerializationState _gridAppearance;
			private bool _rowSelectorVisible;
			private int _rowSelectorWidth;
			private bool _rowSelectorResizable;
			/// <summary>
			/// Appearance text produced by the converter, or null when the row selector reports
			/// that its appearance should not be serialized; WriteXml leaves it out when null or
			/// empty.
			/// </summary>
			private string _rowSelectorAppearance;
			private static readonly TypeConverter _appearanceConverter = new AppearanceConverter();
			private static readonly TypeConverter _colorConverter = TypeDescriptor.GetConverter(typeof(Color));
			///<summary>
			/// Initializes a new instance of the <see cref="GridSerializationState"/> class.
			///</summary>
			public GridSerializationState()
			{
				// XML deserialization goes through this constructor, and ReadXml fills this
				// appearance object in place, so it has to exist before reading starts.
				_gridAppearance = new GridAppearanceSerializationState();
			}

			/// <summary>
			/// Snapshots a live grid: headers are copied in index order, the appearance is
			/// flattened to strings, and the row selector values are taken as they stand at this
			/// moment.
			/// </summary>
			internal GridSerializationState(Grid grid)
			{
				if (grid == null)
				{
					throw new ArgumentNullException("grid");
				}
				for (int i = 0; i < grid.Headers.Count; i++)
				{
					// Each header supplies its own snapshot through its SerializationState
					// property.
					_headerStates.Add(grid.Headers[i].SerializationState);
				}
				_gridAppearance = new GridAppearanceSerializationState(grid.Appearance);
				_rowSelectorVisible = grid.RowSelector.Visible;
				_rowSelectorWidth = grid.RowSelector.Width;
				_rowSelectorResizable = grid.RowSelector.Resizable;
				// Only an appearance the row selector wants serialized is turned into an
				// invariant-culture string; otherwise null is stored.
				_rowSelectorAppearance = grid.RowSelector.ShouldSerializeAppearance() ? _appearanceConverter.ConvertToInvariantString(grid.RowSelector.Appearance) : null;
			}

			/// <summary>Ctor used by the framework</summary>
			protected GridSerializationState(SerializationInfo info, StreamingContext context)
			{
				// GetInt32 throws SerializationException when the key is absent, so data written
				// without "ver" is rejected here before anything else is read.
				info.GetInt32("ver");

				// The appearance reads its keys from this same SerializationInfo, because
				// GetObjectData writes them flat beside the grid's keys rather than as a nested
				// object; its key names must therefore never collide with the ones used here.
				_gridAppearance = new GridAppearanceSerializationState(info, context);
				_rowSelectorVisible = info.GetBoolean("rowSelectorVisible");
				_rowSelectorWidth = info.GetInt32("rowSelectorWidth");
				_rowSelectorResizable = info.GetBoolean("rowSelectorResizable");
				_rowSelectorAppearance = info.GetString("rowSelectorAppearance");

			    // headerCount tells how many numbered keys follow; with a count of 3 the loop
			    // reads header0, header1 and header2.
			    int count = info.GetInt32("headerCount");
				_headerStates.Clear();
				for (int headerIndex = 0; headerIndex < count; headerIndex++)
				{
					// Each header state was added as a whole object, so its type must itself be
					// serializable by the formatter in use.
					Header.HeaderSerializationState header = (Header.HeaderSerializationState)info.GetValue("header" + headerIndex, typeof(Header.HeaderSerializationState));
					_headerStates.Add(header);
				}
			}

			/// <summary>
			/// Returns the list itself, not a copy, so a caller that changes it changes this
			/// snapshot.
			/// </summary>
			internal List<Header.HeaderSerializationState> HeaderStates
			{
				get { return _headerStates; }
			}

			internal GridAppearanceSerializationState GridAppearanceState
			{
				get { return _gridAppearance; }
			}

			internal bool RowSelectorVisible
			{
				get { return _rowSelectorVisible; }
			}

			internal int RowSelectorWidth
			{
				get { return _rowSelectorWidth; }
			}

			internal bool RowSelectorResizable
			{
				get { return _rowSelectorResizable; }
			}

			internal string RowSelectorAppearance
			{
				get { return _rowSelectorAppearance; }
			}

			#region ISerializable Members

			/// <summary>Used by the framework during serialization</summary>
			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				// All keys share one flat namespace, and the binary constructor reads them back by
				// name, so a key renamed here must be renamed there too.
				info.AddValue("ver", version);

				// The appearance adds its own keys to the same info object instead of being stored
				// as one nested value.
				_gridAppearance.GetObjectData(info, context);
				info.AddValue("rowSelectorVisible", _rowSelectorVisible);
				info.AddValue("rowSelectorWidth", _rowSelectorWidth);
				info.AddValue("rowSelectorResizable", _rowSelectorResizable);
				info.AddValue("rowSelectorAppearance", _rowSelectorAppearance);

				// The count is written before the numbered header keys so the reader knows how
				// many to fetch.
				info.AddValue("headerCount", _headerStates.Count);

				for (int headerIndex = 0; headerIndex < _headerStates.Count; headerIndex++)
				{
					info.AddValue("header" + headerIndex, _headerStates[headerIndex]);
				}
			}

			#endregion

			#region IXmlSerializable Members
			/// <summary>
			/// Returns null, so no schema is advertised; the XML shape is defined only by ReadXml
			/// and WriteXml.
			/// </summary>
			public XmlSchema GetSchema()
			{
				return null;
			}

			/// <summary>
			/// Expects the reader on the grid element, whose attributes carry both the appearance
			/// and the row selector settings. It then steps into the headers child, deserializes
			/// header elements until an end element, sorts them, and consumes the closing tags.
			/// </summary>
			public void ReadXml(XmlReader reader)
			{
				// Appearance attributes are read before the reader moves, because reader[...] only
				// sees attributes of the node it is on.
				_gridAppearance.ReadXml(reader);
				_rowSelectorVisible = ParseToBool(reader["rowSelectorVisible"], false);
				// 20 is passed here and is also the width that WriteXml leaves out, so a missing
				// attribute and the default width line up.
				_rowSelectorWidth = ParseToInt(reader["rowSelectorWidth"], 20);
				_rowSelectorResizable = ParseToBool(reader["rowSelectorResizable"], false);
				_rowSelectorAppearance = reader["rowSelectorAppearance"];
				// Steps off the grid element's start tag so that the next content node is the
				// headers element.
				reader.Read();
				// ReadStartElement throws XmlException if the next content node is not an element
				// named headers.
				reader.ReadStartElement("headers");
				if (HeaderSerializer == null)
				{
					HeaderSerializer = new XmlSerializer(typeof(Header.HeaderSerializationState));
				}
				// Each Deserialize call consumes one header element and leaves the reader on the
				// following node; the loop stops at the first end element it meets.
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					Header.HeaderSerializationState state = (Header.HeaderSerializationState)HeaderSerializer.Deserialize(reader);
					// A null result from the serializer is skipped instead of being added to the
					// list.
					if (state != null)
					{
						_headerStates.Add(state);
					}
				}
				// Orders headers by ascending Level, so levels 2, 0, 1 come out as 0, 1, 2.
				// List.Sort is not stable, so headers with the same Level may swap places.
				_headerStates.Sort(delegate(Header.HeaderSerializationState x, Header.HeaderSerializationState y)
				{
					return x.Level == y.Level ? 0 : x.Level < y.Level ? -1 : 1;
				});

				// With zero headers, WriteXml produces an empty headers element, and after
				// ReadStartElement the reader already sits on the grid's own end tag. This name
				// check skips the extra ReadEndElement in that case, while a non-empty headers
				// element gets its closing tag consumed here.
				if ("headers".Equals(reader.Name))
				{
					reader.ReadEndElement();
				}
				// Consumes the closing tag of the grid element itself, leaving the reader after
				// this object.
				reader.ReadEndElement();
			}

			/// <summary>
			/// The XmlSerializer has already opened the outer element, so attributes come first and
			/// the headers child after. Attributes equal to their defaults are omitted: false
			/// flags, width 20, and empty appearance text.
			/// </summary>
			public void WriteXml(XmlWriter writer)
			{
				writer.WriteAttributeString("ver", version.ToString(CultureInfo.InvariantCulture));
				// Appearance attributes must be written before any child element, because
				// XmlWriter cannot add attributes to an element once its content has begun.
				_gridAppearance.WriteXml(writer);
				if (_rowSelectorVisible)
				{
					writer.WriteAttributeString("rowSelectorVisible", _rowSelectorVisible.ToString(CultureInfo.InvariantCulture));
				}
				if (_rowSelectorWidth != 20)
				{
					writer.WriteAttributeString("rowSelectorWidth", _rowSelectorWidth.ToString(CultureInfo.InvariantCulture));
				}
				if (_rowSelectorResizable)
				{
					writer.WriteAttributeString("rowSelectorResizable", _rowSelectorResizable.ToString(CultureInfo.InvariantCulture));
				}
				if (!String.IsNullOrEmpty(_rowSelectorAppearance))
				{
					writer.WriteAttributeString("rowSelectorAppearance", _rowSelectorAppearance);
				}

				// The wrapper element that ReadXml opens with ReadStartElement("headers").
				writer.WriteStartElement("headers");
				if (HeaderSerializer == null)
				{
					HeaderSerializer = new XmlSerializer(typeof(Header.HeaderSerializationState));
				}

				foreach (Header.HeaderSerializationState state in _headerStates)
				{
					// Each state becomes its own element, written by the shared serializer; this
					// is the shape that the loop in ReadXml consumes.
					HeaderSerializer.Serialize(writer, state);
				}
				writer.WriteEndElement();
			}
			#endregion
		}

		/// <summary>
		/// Pairs an integer id with a header; both values are fixed at construction.
		/// </summary>
		private class SerializationIndexInfo
		{
			private readonly Header _header;
			private readonly int _id;

			public SerializationIndexInfo(int id, Header header)
			{
				_id = id;
				_header = header;
			}

			public int Id
			{
				get { return _id; }
			}

			public Header Header
			{
				get { return _header; }
			}
		}

		/// <summary>
		/// Grid-wide appearance that headers, columns, rows or cells can redefine. Row and panel
		/// appearances, and the group-row image and text settings, are proxies that call back into
		/// the grid implementation when they change. The gridline properties only store their
		/// value.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Description("Specifies appearance of the grid. This appearance can be redefined for headers, columns, rows or in cells")]
		public sealed class GridAppearance
		{		
			/// <summary>
			/// Readonly proxies: setters copy new values into them with Update instead of replacing
			/// them, so references handed out earlier stay valid.
			/// </summary>
			private readonly ProxyAppearance _groupRowAppearance;
			private readonly ProxyImageSettings _groupRowImageSettings;
			private readonly ProxyTextSettings _groupRowTextSettings;
			private ContentAlignment _groupRowTextAlignment = ContentAlignment.MiddleLeft;
			private readonly ProxyAppearance _evenAppearance;
			private readonly ProxyAppearance _oddAppearance;
			private readonly ProxyAppearance _groupPanelAppearance;
			private readonly ProxyAppearance _columnPanelAppearance;
			private bool _verticalLines;
			private bool _horizontalLines;
			private Color _verticalLinesColor = Color.LightGray;
			private Color _horizontalLinesColor = Color.LightGray;
			private bool _verticalFullSizeLines;
			private bool _horizontalFullSizeLines = true;
			private readonly Impl _gridImpl;

			/// <summary>
			/// Each appearance proxy is seeded from its Preferences default, and Update() is then
			/// called on it. Row appearances report changes through FireAppearanceChanged, while
			/// the group and column panels report through FireAppearanceHeaderChanged.
			/// </summary>
			internal GridAppearance(Impl gridImpl)
			{
                // set group rows's image settings left align
                ImageSettings imageSettings = new ImageSettings();
                // Group-row images start at MiddleLeft; ShouldSerializeGroupRowsImageSettings
                // compares against the same value, so both must change together.
                imageSettings.Alignment = ContentAlignment.MiddleLeft;
                _groupRowImageSettings = new ProxyImageSettings(imageSettings, gridImpl.FireAppearanceChanged);
                _groupRowTextSettings = new ProxyTextSettings(new TextSettings(), gridImpl.FireAppearanceChanged);
                _groupRowAppearance = new ProxyAppearance(Preferences.Grid.GroupRowAppearance, gridImpl.FireAppearanceChanged);
                _groupRowAppearance.Update();
                _evenAppearance = new ProxyAppearance(Preferences.Grid.EvenRowsAppearance, gridImpl.FireAppearanceChanged);
                _evenAppearance.Update();
                _oddAppearance = new ProxyAppearance(Preferences.Grid.OddRowsAppearance, gridImpl.FireAppearanceChanged);
                _oddAppearance.Update();
                _groupPanelAppearance = new ProxyAppearance(Preferences.Grid.GroupPanelAppearance, gridImpl.FireAppearanceHeaderChanged);
                _groupPanelAppearance.Update();
                _columnPanelAppearance = new ProxyAppearance(Preferences.Grid.ColumnPanelAppearance, gridImpl.FireAppearanceHeaderChanged);
                _columnPanelAppearance.Update();
				_gridImpl = gridImpl;
			}

			[Description("Appearance of even rows")]
			[RefreshProperties(RefreshProperties.All)]
			public Appearance EvenRows 
			{ 
				get { return _evenAppearance; } 
				// Copies the value into the existing proxy, so the getter keeps returning the same
				// object and its change callback stays wired.
				set { _evenAppearance.Update(value); }
			}

			[Description("Appearance of odd rows")]
			[RefreshProperties(RefreshProperties.All)]
			public Appearance OddRows 
			{ 
				get { return _oddAppearance; }
				set { _oddAppearance.Update(value); }
			}

			[Description("Appearance of group rows")]
			[RefreshProperties(RefreshProperties.All)]
			public Appearance GroupRows 
			{ 
				get { return _groupRowAppearance; }
				set { _groupRowAppearance.Update(value); }
			}

			[Description("Settings for images in the group row")]
			[RefreshProperties(RefreshProperties.All)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public ImageSettings GroupRowsImageSettings { get { return _groupRowImageSettings; } }

			[Description("Settings for text in the group row")]
			[RefreshProperties(RefreshProperties.All)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
			public TextSettings GroupRowsTextSettings { get { return _groupRowTextSettings; } }

			[Description("Alignment of the text in the group row")]
			[RefreshProperties(RefreshProperties.All)]
			[DefaultValue(ContentAlignment.MiddleLeft)]
			public ContentAlignment GroupRowsTextAlignment
			{
				get { return _groupRowTextAlignment; }
				set
				{
					// Only a real change raises FireAppearanceChanged; assigning the current value
					// does nothing.
					if (!Equals(_groupRowTextAlignment, value))
					{
						_groupRowTextAlignment = value;
						if (_gridImpl != null)
						{
							_gridImpl.FireAppearanceChanged();
						}
					}
				}
			}

			[Description("Appearance of the group panel")]
			[RefreshProperties(RefreshProperties.All)]
			public Appearance GroupPanel
			{
				get { return _groupPanelAppearance; }
				set { _groupPanelAppearance.Update(value); }
			}

			[Description("Appearance of the column panel")]
			[RefreshProperties(RefreshProperties.All)]
			public Appearance ColumnPanel
			{
				get { return _columnPanelAppearance; }
				set { _columnPanelAppearance.Update(value); }
			}

			[Description("Specifies whether the grid should display vertical lines between cells.")]
			[DefaultValue(false)]
			public bool VerticalLines
			{
				get { return _verticalLines; }
				set
				{
					// Stores the value only; unlike the appearance proxies, this setter raises no
					// change notification.
					_verticalLines = value;
				}
			}

			[Description("Specifies whether the grid should display horizontal lines between cells.")]
			[DefaultValue(false)]
			public bool HorizontalLines
			{
				get { return _horizontalLines; }
				set
				{
					_horizontalLines = value;
				}
			}

			[Description("Color of vertical lines.")]
			[DefaultValue(typeof(Color), "LightGray")]
			public Color VerticalLinesColor
			{
				get
				{
					return _verticalLinesColor;
				}
				set
				{
					_verticalLinesColor = value;
				}
			}

			[Description("Color of horizontal lines.")]
			[DefaultValue(typeof(Color), "LightGray")]
			public Color HorizontalLinesColor
			{
				get
				{
					return _horizontalLinesColor;
				}
				set
				{
					_horizontalLinesColor = value;
				}
			}

			[Description("Specifies whether the grid should display vertical lines between cells if there are no specified rows.")]
			[DefaultValue(false)]
			public bool VerticalFullSizeLines
			{
				get { return _verticalFullSizeLines; }
				set
				{
					_verticalFullSizeLines = value;
				}
			}

			[Description("Specifies whether the grid should display horizontal lines between cells if there are no specified columns.")]
			[DefaultValue(true)]
			public bool HorizontalFullSizeLines
			{
				get { return _horizontalFullSizeLines; }
				set
				{
					_horizontalFullSizeLines = value;
				}
			}

			/// <summary>
			/// Each check compares the current value with its Preferences default using Equals, so
			/// the result depends on the equality of the Appearance and settings types. The
			/// snapshot constructor stores a string only when the check returns true.
			/// </summary>
			internal bool ShouldSerializeEvenRows()                 { return !Equals(Preferences.Grid.EvenRowsAppearance, EvenRows); }
			internal bool ShouldSerializeOddRows()                  { return !Equals(Preferences.Grid.OddRowsAppearance, OddRows); }
			internal bool ShouldSerializeGroupRows()                { return !Equals(Preferences.Grid.GroupRowAppearance, GroupRows); }
			/// <summary>
			/// The expected default is rebuilt with MiddleLeft alignment to match what the
			/// constructor sets up.
			/// </summary>
			internal bool ShouldSerializeGroupRowsImageSettings()   { return !Equals(new ImageSettings() { Alignment = ContentAlignment.MiddleLeft }, GroupRowsImageSettings); }
			internal bool ShouldSerializeGroupRowsTextSettings()    { return !Equals(new TextSettings(), GroupRowsTextSettings); }
			internal bool ShouldSerializeColumnPanel()              { return !Equals(Preferences.Grid.ColumnPanelAppearance, ColumnPanel); }
			internal bool ShouldSerializeGroupPanel()               { return !Equals(Preferences.Grid.GroupPanelAppearance, GroupPanel); }

			public override string ToString()
			{
				// Returned as the collapsed text of this expandable property in a property grid.
				return "Edit...";
			}

			/// <summary>
			/// Compares every setting but not _gridImpl, so appearances of two different grids are
			/// equal when all their values match.
			/// </summary>
			public override bool Equals(object obj)
			{
				var right = obj as GridAppearance;
				return right != null
					&& Equals(right.GroupRows, GroupRows)
					&& Equals(right.GroupRowsImageSettings, GroupRowsImageSettings)
					&& Equals(right.GroupRowsTextSettings, GroupRowsTextSettings)
					&& Equals(right.GroupRowsTextAlignment, GroupRowsTextAlignment)
					&& Equals(right.EvenRows, EvenRows)
					&& Equals(right.OddRows, OddRows)
					&& Equals(right.GroupPanel, GroupPanel)
					&& Equals(right.ColumnPanel, ColumnPanel)
					&& right._verticalLines.Equals(_verticalLines)
					&& right._horizontalLines.Equals(_horizontalLines)
					&& right._verticalLinesColor.Equals(_verticalLinesColor)
					&& right._horizontalLinesColor.Equals(_horizontalLinesColor)
					&& right._verticalFullSizeLines.Equals(_verticalFullSizeLines)
					&& right._horizontalFullSizeLines.Equals(_horizontalFullSizeLines);
			}

			public override int GetHashCode()
			{
				// Folds in the same fields that Equals compares, using multiply-by-397 then XOR;
				// for example, a running value of 1 combined with a field hash of 2 gives 397 ^ 2
				// = 399. Overflow wraps in the default unchecked context.
				int hashCode = _groupRowAppearance != null ? _groupRowAppearance.GetHashCode() : 0;
				hashCode = (hashCode * 397) ^ (_groupRowImageSettings != null ? _groupRowImageSettings.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (_groupRowTextSettings != null ? _groupRowTextSettings.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ _groupRowTextAlignment.GetHashCode();
				hashCode = (hashCode * 397) ^ (_evenAppearance != null ? _evenAppearance.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (_oddAppearance != null ? _oddAppearance.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (_groupPanelAppearance != null ? _groupPanelAppearance.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (_columnPanelAppearance != null ? _columnPanelAppearance.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ _verticalLines.GetHashCode();
				hashCode = (hashCode * 397) ^ _horizontalLines.GetHashCode();
				hashCode = (hashCode * 397) ^ _verticalLinesColor.GetHashCode();
				hashCode = (hashCode * 397) ^ _horizontalLinesColor.GetHashCode();
				hashCode = (hashCode * 397) ^ _verticalFullSizeLines.GetHashCode();
				hashCode = (hashCode * 397) ^ _horizontalFullSizeLines.GetHashCode();
				return hashCode;
			}

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public GridAppearanceSerializationState SerializationState
			{
				// Each read builds a fresh snapshot. The setter copies values back from a snapshot
				// and does nothing when given null.
				get { return new GridAppearanceSerializationState(this); }
				set
				{
					if (value != null)
					{
						// Empty or missing text passes null to Update; otherwise the text is
						// parsed with the invariant culture, the same culture used when it was
						// written.
						EvenRows = !string.IsNullOrEmpty(value.EvenRowAppearance) ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.EvenRowAppearance) : null;
						OddRows = !string.IsNullOrEmpty(value.OddRowAppearance) ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.OddRowAppearance) : null;
						GroupRows = !string.IsNullOrEmpty(value.GroupRowAppearance) ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.GroupRowAppearance) : null;
						GroupPanel = !string.IsNullOrEmpty(value.GroupPanelAppearance) ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.GroupPanelAppearance) : null;
						ColumnPanel = !string.IsNullOrEmpty(value.ColumnPanelAppearance) ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.ColumnPanelAppearance) : null;
						VerticalLines = value.VerticalLines;
						HorizontalLines = value.HorizontalLines;
						VerticalFullSizeLines = value.VerticalFullSizeLines;
						HorizontalFullSizeLines = value.HorizontalFullSizeLines;
						// A missing color means LightGray, the mirror of the snapshot constructor
						// storing null for LightGray.
						if (!string.IsNullOrEmpty(value.VerticalLinesColor))
						{
							var typeConverter = TypeDescriptor.GetConverter(typeof(Color));
							VerticalLinesColor = (Color)typeConverter.ConvertFromInvariantString(value.VerticalLinesColor);
						}
						else
						{
							VerticalLinesColor = Color.LightGray;
						}
						if (!string.IsNullOrEmpty(value.HorizontalLinesColor))
						{
							var typeConverter = TypeDescriptor.GetConverter(typeof(Color));
							HorizontalLinesColor = (Color)typeConverter.ConvertFromInvariantString(value.HorizontalLinesColor);
						}
						else
						{
							HorizontalLinesColor = Color.LightGray;
						}
					}
				}
			}
		}

		/// <summary>
		/// Flat, string-based copy of a GridAppearance in which null means the default value. The
		/// binary and XML paths carry the same fields under the same names.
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
			/// Starts true to match GridAppearance, so a parameterless instance describes the
			/// default look.
			/// </summary>
			private bool _horizontalFullSizeLines = true;
			private static readonly TypeConverter _appearanceConverter = new AppearanceConverter();
			private static readonly TypeConverter _colorConverter = TypeDescriptor.GetConverter(typeof(Color));

			internal GridAppearanceSerializationState(GridAppearance appearance)
			{
				_evenRowAppearance = appearance.ShouldSerializeEvenRows() ? _appearanceConverter.ConvertToInvariantString(appearance.EvenRows) : null;
				_oddRowAppearance = appearance.ShouldSerializeOddRows() ? _appearanceConverter.ConvertToInvariantString(appearance.OddRows) : null;
				_groupRowAppearance = appearance.ShouldSerializeGroupRows() ? _appearanceConverter.ConvertToInvariantString(appearance.GroupRows) : null;
				_groupPanelAppearance = appearance.ShouldSerializeGroupPanel() ? _appearanceConverter.ConvertToInvariantString(appearance.GroupPanel) : null;
				_columnPanelAppearance = appearance.ShouldSerializeColumnPanel() ? _appearanceConverter.ConvertToInvariantString(appearance.ColumnPanel) : null;
				// A color equal to LightGray is stored as null, the same null that
				// GridAppearance's setter turns back into LightGray.
				_verticalLinesColor = !Equals(appearance.VerticalLinesColor, Color.LightGray) ? _colorConverter.ConvertToInvariantString(appearance.VerticalLinesColor) : null;
				_horizontalLinesColor = !Equals(appearance.HorizontalLinesColor, Color.LightGray) ? _colorConverter.ConvertToInvariantString(appearance.HorizontalLinesColor) : null;
				_horizontalLinesColor = !Equals(appearance.HorizontalLinesColor, Color.LightGray) ? _colorConverter.ConvertToInvariantString(appearance.HorizontalLinesColor) : null;
				_verticalLines = appearance.VerticalLines;
				_horizontalLines = appearance.HorizontalLines;
				_verticalFullSizeLines = appearance.VerticalFullSizeLines;
				_horizontalFullSizeLines = appearance.HorizontalFullSizeLines;
			}

			/// <summary>
			/// Used by XML deserialization; every string starts null until ReadXml fills it.
			/// </summary>
			public GridAppearanceSerializationState()
			{
			}

			internal string EvenRowAppearance
			{
				get { return _evenRowAppearance; }
			}

			internal string OddRowAppearance
			{
				get { return _oddRowAppearance; }
			}

			internal string GroupRowAppearance
			{
				get { return _groupRowAppearance; }
			}

			internal string GroupPanelAppearance
			{
				get { return _groupPanelAppearance; }
			}

			internal string ColumnPanelAppearance
			{
				get { return _columnPanelAppearance; }
			}

			internal bool VerticalLines
			{
				get { return _verticalLines; } 
			}

			internal bool HorizontalLines
			{
				get { return _horizontalLines; }
			}

			internal string VerticalLinesColor
			{
				get { return _verticalLinesColor; }
			}

			internal string HorizontalLinesColor
			{
				get { return _horizontalLinesColor; }
			}

			internal bool VerticalFullSizeLines
			{
				get { return _verticalFullSizeLines; }
			}

			internal bool HorizontalFullSizeLines
			{
				get { return _horizontalFullSizeLines; }
			}

			/// <summary>Ctor used by the framework</summary>
			protected internal GridAppearanceSerializationState(SerializationInfo info, StreamingContext context)
			{
				_evenRowAppearance = info.GetString("evenRowAppearance");
				_oddRowAppearance = info.GetString("oddRowAppearance");
				_groupRowAppearance = info.GetString("groupRowAppearance");
				_groupPanelAppearance = info.GetString("groupPanelAppearance");
				_columnPanelAppearance = info.GetString("columnPanelAppearance");
				_verticalLines = info.GetBoolean("verticalLines");
				_horizontalLines = info.GetBoolean("horizontalLines");
				_verticalLinesColor = info.GetString("verticalLinesColor");
				_horizontalLinesColor = info.GetString("horizontalLinesColor");
				_verticalFullSizeLines = info.GetBoolean("verticalFullSizeLines");
				_horizontalFullSizeLines = info.GetBoolean("horizontalFullSizeLines");
			}

			#region ISerializable Members

			/// <summary>Used by the framework during serialization</summary>
			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				// Key names must match those read by the binary constructor above and must not
				// clash with GridSerializationState's keys.
				info.AddValue("evenRowAppearance", _evenRowAppearance);
				info.AddValue("oddRowAppearance", _oddRowAppearance);
				info.AddValue("groupRowAppearance", _groupRowAppearance);
				info.AddValue("groupPanelAppearance", _groupPanelAppearance);
				info.AddValue("columnPanelAppearance", _columnPanelAppearance);
				info.AddValue("verticalLines", _verticalLines);
				info.AddValue("horizontalLines", _horizontalLines);
				info.AddValue("verticalLinesColor", _verticalLinesColor);
				info.AddValue("horizontalLinesColor", _horizontalLinesColor);
				info.AddValue("verticalFullSizeLines", _verticalFullSizeLines);
				info.AddValue("horizontalFullSizeLines", _horizontalFullSizeLines);
			}

			#endregion

			#region IXmlSerializable Members
			public XmlSchema GetSchema()
			{
				return null;
			}

			/// <summary>
			/// Reads attributes of the current element only and never moves the reader, so
			/// GridSerializationState.ReadXml can go on reading its own attributes from the same
			/// element.
			/// </summary>
			public void ReadXml(XmlReader reader)
			{
				_evenRowAppearance = reader["evenRowAppearance"];
				_oddRowAppearance = reader["oddRowAppearance"];
				_groupRowAppearance = reader["groupRowAppearance"];
				_groupPanelAppearance = reader["groupPanelAppearance"];
				_columnPanelAppearance = reader["columnPanelAppearance"];
				_verticalLinesColor = reader["verticalLinesColor"];
				_horizontalLinesColor = reader["horizontalLinesColor"];
				_verticalLines = ParseToBool(reader["verticalLines"], false);
				_horizontalLines = ParseToBool(reader["horizontalLines"], false);
				_verticalFullSizeLines = ParseToBool(reader["verticalFullSizeLines"], false);
				// true is passed for horizontalFullSizeLines because WriteXml omits that attribute
				// only when it is true; the other flags are omitted when false.
				_horizontalFullSizeLines = ParseToBool(reader["horizontalFullSizeLines"], true);
			}

			/// <summary>
			/// Writes attributes only, never elements, so the caller can still add its own
			/// attributes to the same element afterwards.
			/// </summary>
			public void WriteXml(XmlWriter writer)
			{
				if (!string.IsNullOrEmpty(_evenRowAppearance))
				{
					writer.WriteAttributeString("evenRowAppearance", _evenRowAppearance);
				}
				if (!string.IsNullOrEmpty(_oddRowAppearance))
				{
					writer.WriteAttributeString("oddRowAppearance", _oddRowAppearance);
				}
				if (!string.IsNullOrEmpty(_groupRowAppearance))
				{
					writer.WriteAttributeString("groupRowAppearance", _groupRowAppearance);
				}
				if (!string.IsNullOrEmpty(_groupPanelAppearance))
				{
					writer.WriteAttributeString("groupPanelAppearance", _groupPanelAppearance);
				}
				if (!string.IsNullOrEmpty(_columnPanelAppearance))
				{
					writer.WriteAttributeString("columnPanelAppearance", _columnPanelAppearance);
				}
				if (!String.IsNullOrEmpty(_verticalLinesColor))
				{
					writer.WriteAttributeString("verticalLinesColor", _verticalLinesColor);
				}
				if (!String.IsNullOrEmpty(_horizontalLinesColor))
				{
					writer.WriteAttributeString("horizontalLinesColor", _horizontalLinesColor);
				}
				if (_verticalLines)
				{
					writer.WriteAttributeString("verticalLines", _verticalLines.ToString(CultureInfo.InvariantCulture));
				}
				if (_horizontalLines)
				{
					writer.WriteAttributeString("horizontalLines", _horizontalLines.ToString(CultureInfo.InvariantCulture));
				}
				if (_verticalFullSizeLines)
				{
					writer.WriteAttributeString("verticalFullSizeLines", _verticalFullSizeLines.ToString(CultureInfo.InvariantCulture));
				}
				// Reversed test: this flag defaults to true, so only false is written. With every
				// setting at its default, this method writes no attributes at all.
				if (!_horizontalFullSizeLines)
				{
					writer.WriteAttributeString("horizontalFullSizeLines", _horizontalFullSizeLines.ToString(CultureInfo.InvariantCulture));
				}
			}
			#endregion
		}

		/// <summary>
		/// Maps screen points to grid rows using the grid's current layout.
		/// </summary>
		public sealed class GridHitTests
		{
			private readonly Grid grid;
			internal GridHitTests(Grid grid)
			{
				this.grid = grid;
			}

			/// <summary>
			///  Gets a row from X, Y coordinates.
			/// </summary>
			/// <returns>
			///  <see cref="Ui.Row"/> object if there is a row at the specified position. Otherwise, <b>null</b> value
			/// returned.
			/// </returns>
			public Row RowTest(Point pt)
			{
				// Without a scrollable layout there is no row area to test, so null is returned.
				IContextLayout layout = grid.impl.GridLayout.ScrollableLayout;
				if (layout != null)
				{
					var display = layout.Bounds;
					if (display.Contains(pt))
					{
						// The row layout is searched by Y alone; X only matters through the bounds
						// check above.
						Node node = grid.Rows.PrivateContext.Layout.HitTest(pt.Y);
						Row row = (node != null ? node.Row : null);
						if (row != null)
						{
							var rect = row.Bounds;
							// Top is inclusive and Bottom exclusive, so a point on the border
							// between two rows belongs to the lower one: with rows at 0–20 and
							// 20–40, Y = 20 returns the second row.
							if ((pt.Y >= rect.Top) && (pt.Y < rect.Bottom))
							{
								return row;
							}
						}
					}
				}
				return null;
			}
		}
	}
}
