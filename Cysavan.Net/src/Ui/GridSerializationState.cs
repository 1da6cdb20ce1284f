/*
 * Holds a snapshot of a grid's header states, grid appearance and row selector settings, and
 * writes it either through binary ISerializable or through IXmlSerializable. The internal
 * constructor fills the snapshot from a live grid. The deserialization constructor or ReadXml fill
 * it back, and the internal properties expose the values so they can be applied. In binary form
 * header states are stored under indexed keys. In XML they are child elements under a HeaderStates
 * element and are re-sorted by Level after reading. The XML serializer for header states is
 * created on first use and kept in a static field shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using Cysavan.Net.Internal;
using Cysavan.Net.TypeConverters;

namespace Cysavan.Net.Ui
{
	// ReSharper disable MemberHidesStaticFromOuterClass
	// ReSharper disable SuggestBaseTypeForParameter
	// ReSharper disable InconsistentNaming

	partial class Grid
	{
		#region *** Nested Class ***

		/// <summary>
		/// Contains serialization state of <see cref="Ui.Grid">Grid</see> control
		/// </summary>
		[Serializable]
		[XmlRootAttribute("CysavanNetGrid")]
		public class GridSerializationState: ISerializable, IXmlSerializable
		{
			#region *** Fields ***
			/// <summary>
			/// Written as "_version" in both formats; the deserialization constructor reads it
			/// without acting on it, and ReadXml does not read it.
			/// </summary>
			private const int version = 1;

			/// <summary>
			/// Assigned on the first XML read or write and then reused by every instance.
			/// </summary>
			static XmlSerializer HeaderSerializer;
			/// <summary>
			/// Turns the row selector appearance into the invariant string kept in
			/// _rowSelectorAppearance.
			/// </summary>
			static readonly TypeConverter _appearanceConverter = new AppearanceConverter();
			static readonly TypeConverter _colorConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color));
			readonly List<Header.HeaderSerializationState> _headerStates = new List<Header.HeaderSerializationState>();
			GridAppearanceSerializationState _gridAppearance;
			bool _rowSelectorVisible;
			int _rowSelectorWidth;
			bool _rowSelectorResizable;
			/// <summary>
			/// Stays null when the row selector reports no appearance to serialize; WriteXml then
			/// leaves the attribute out.
			/// </summary>
			string _rowSelectorAppearance;
			#endregion
			#region *** Constructors ***

			///<summary>Default class constructor</summary>
			public GridSerializationState()
			{
				// IXmlSerializable creates the instance through this constructor before ReadXml,
				// which calls into _gridAppearance, so that field must be set here.
				_gridAppearance = new GridAppearanceSerializationState();
			}

			internal GridSerializationState(Grid grid)
			{
				if (grid == null)
					throw new ArgumentNullException("grid");

				// Captures each header's state in index order, so the list order follows
				// grid.Headers.
				for (var i = 0; i < grid.Headers.Count; i++)
					_headerStates.Add(grid.Headers[i].SerializationState);

				_gridAppearance = new GridAppearanceSerializationState(grid.Appearance);

				_rowSelectorVisible = grid.RowSelector.Visible;
				_rowSelectorWidth = grid.RowSelector.Width;
				_rowSelectorResizable = grid.RowSelector.Resizable;
				_rowSelectorAppearance = grid.RowSelector.ShouldSerializeAppearance()
					? _appearanceConverter.ConvertToInvariantString(grid.RowSelector.Appearance)
					: null;
			}

			///<summary>Constructor for deserialization</summary>
			protected GridSerializationState(SerializationInfo info, StreamingContext context)
			{
				// ReSharper disable once UnusedVariable
				var version = info.GetInt32("_version");

				// The grid appearance reads its own entries from the same SerializationInfo, so
				// its entry names must differ from the ones used here.
				_gridAppearance = new GridAppearanceSerializationState(info, context);
				_rowSelectorVisible = info.GetBoolean(nameof(_rowSelectorVisible));
				_rowSelectorWidth = info.GetInt32(nameof(_rowSelectorWidth));
				_rowSelectorResizable = info.GetBoolean(nameof(_rowSelectorResizable));
				_rowSelectorAppearance = info.GetString(nameof(_rowSelectorAppearance));
				// The count is read before the loop so it knows how many indexed "_hss" entries to
				// fetch.
				var headerStatesCount = info.GetInt32("_headerStatesCount");

				_headerStates.Clear();
				for (var i = 0; i < headerStatesCount; i++)
				{
					// Keys run from "_hss0" to "_hss" plus count minus one, matching the names
					// GetObjectData writes.
					var hss = (Header.HeaderSerializationState)info.GetValue("_hss" + i, typeof(Header.HeaderSerializationState));
					_headerStates.Add(hss);
				}
			}
			#endregion
			#region *** Internal Properties ***

			///<summary>Header states</summary>
			internal List<Header.HeaderSerializationState> HeaderStates { get { return _headerStates; } }

			///<summary>Grid appearance</summary>
			internal GridAppearanceSerializationState GridAppearanceState { get { return _gridAppearance; } }
			internal bool RowSelectorVisible { get { return _rowSelectorVisible; } }
			internal int RowSelectorWidth { get { return _rowSelectorWidth; } }
			internal bool RowSelectorResizable { get { return _rowSelectorResizable; } }
			internal string RowSelectorAppearance { get { return _rowSelectorAppearance; } }
			#endregion
			#region *** Public Methods ***

			///<summary>Implementation of <see cref="System.Runtime.Serialization.ISerializable">ISerializable</see> interface</summary>
			public void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				info.AddValue("_version", version);

				_gridAppearance.GetObjectData(info, context);
				info.AddValue(nameof(_rowSelectorVisible), _rowSelectorVisible);
				info.AddValue(nameof(_rowSelectorWidth), _rowSelectorWidth);
				info.AddValue(nameof(_rowSelectorResizable), _rowSelectorResizable);
				info.AddValue(nameof(_rowSelectorAppearance), _rowSelectorAppearance);
				// Written before the indexed entries so the deserialization constructor knows how
				// many to read back.
				info.AddValue("_headerStatesCount", _headerStates.Count);

				for (var i = 0; i < _headerStates.Count; i++)
					info.AddValue("_hss" + i, _headerStates[i]);
			}

			///<summary>Implementation of <see cref="System.Xml.Serialization.IXmlSerializable">IXmlSerializable</see> interface (not used)</summary>
			/// <returns>Always null</returns>
			public System.Xml.Schema.XmlSchema GetSchema()
			{
				return null;
			}

			///<summary>Deserializes the object instance contents using the supplied Xml reader</summary>
			public void ReadXml(XmlReader reader)
			{
				_gridAppearance.ReadXml(reader);
				// The fallbacks false, 20 and false match the values WriteXml leaves out, so
				// defaults still round-trip when their attributes are missing.
				_rowSelectorVisible = Grid.ParseToBool(reader[nameof(_rowSelectorVisible)], false);
				_rowSelectorWidth = Grid.ParseToInt(reader[nameof(_rowSelectorWidth)], 20);
				_rowSelectorResizable = Grid.ParseToBool(reader[nameof(_rowSelectorResizable)], false);
				// Null when the attribute is absent, the same value the grid constructor stores
				// when no appearance needs serializing.
				_rowSelectorAppearance = reader[nameof(_rowSelectorAppearance)];

				// Keeps this element's name so its end tag can be consumed at the end; Read then
				// moves past the start tag to the first child.
				var prefix = reader.Name;
				reader.Read();

				// Header states are optional; without a HeaderStates element, reading goes
				// straight to the closing check.
				if (reader.Name == "HeaderStates")
				{
					reader.ReadStartElement();
					if (HeaderSerializer == null)
						HeaderSerializer = Internal.XmlSerializerPool.GetXmlSerializer(typeof(Header.HeaderSerializationState));

					// Each Deserialize call consumes one child element, and the loop stops at the
					// HeaderStates end tag; null results are dropped.
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						var hss = (Header.HeaderSerializationState)HeaderSerializer.Deserialize(reader);
						if (hss != null)
							_headerStates.Add(hss);
					}

					// Orders states by ascending Level; List.Sort is not stable, so states with
					// equal Level may not keep their file order.
					_headerStates.Sort((x, y) => x.Level == y.Level ? 0 : x.Level < y.Level ? -1 : 1);
					if (reader.Name == "HeaderStates" && reader.NodeType == XmlNodeType.EndElement)
						reader.ReadEndElement();
				}

				// Consumes this object's end tag only when the reader is positioned on it.
				if (reader.Name == prefix && reader.NodeType == XmlNodeType.EndElement)
					reader.ReadEndElement();
			}

			///<summary>Serializes the object instance contents into Xml node</summary>
			public void WriteXml(XmlWriter writer)
			{
				// Every attribute, including any the appearance writes, must come before the
				// HeaderStates element because XmlWriter accepts attributes only before element
				// content.
				writer.WriteAttributeString("_version", version.ToString());

				_gridAppearance.WriteXml(writer);
				// Default values (false, width 20, empty appearance) are omitted; ReadXml restores
				// them from its fallbacks.
				if (_rowSelectorVisible)
					writer.WriteAttributeString(nameof(_rowSelectorVisible), _rowSelectorVisible.ToString(System.Globalization.CultureInfo.InvariantCulture));
				if (_rowSelectorWidth != 20)
					writer.WriteAttributeString(nameof(_rowSelectorWidth), _rowSelectorWidth.ToString(System.Globalization.CultureInfo.InvariantCulture));
				if (_rowSelectorResizable)
					writer.WriteAttributeString(nameof(_rowSelectorResizable), _rowSelectorResizable.ToString(System.Globalization.CultureInfo.InvariantCulture));
				if (!string.IsNullOrEmpty(_rowSelectorAppearance))
					writer.WriteAttributeString(nameof(_rowSelectorAppearance), _rowSelectorAppearance);

				writer.WriteStartElement("HeaderStates");
				if (HeaderSerializer == null)
					HeaderSerializer = Internal.XmlSerializerPool.GetXmlSerializer(typeof (Header.HeaderSerializationState));

				// Written in list order; ReadXml sorts them by Level anyway.
				foreach (var hss in _headerStates)
					HeaderSerializer.Serialize(writer, hss);

				writer.WriteEndElement();
			}
			#endregion
		}
		#endregion
	}
}
