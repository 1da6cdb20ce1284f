/*
 * Holds the grid's visual settings (row and panel appearances, group-row image, text and alignment
 * options, and grid-line flags and colors) and converts part of them to and from a compact string
 * snapshot. Reading SerializationState builds a GridAppearanceSerializationState. Its constructor
 * turns each row or panel appearance into an invariant string through AppearanceConverter, but
 * only when the matching ShouldSerialize method reports a difference from the Preferences.Grid
 * default, and it stores each line color only when it is not LightGray. The snapshot can go
 * through binary serialization with GetObjectData and the matching constructor, or be filled from
 * XML attributes by ReadXml. Assigning it back to SerializationState turns the strings into values
 * again, using null or LightGray wherever a string is missing. The group-row image settings, text
 * settings and text alignment are not part of the snapshot, while Equals and GetHashCode both
 * cover the same fourteen settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Cysavan.Net.Internal;
using Cysavan.Net.TypeConverters;
using System.Runtime.Serialization;

namespace Cysavan.Net.Ui
{
    partial class Grid
    {
        public sealed partial class GridAppearance
        {
            /// <summary>
            /// Hidden from the property grid and from designer code generation. The getter builds a
            /// new snapshot on every read, so a snapshot taken earlier does not follow later
            /// changes to this appearance.
            /// </summary>
            [Browsable(false)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public GridAppearanceSerializationState SerializationState
            {
                get
                {
                    return new GridAppearanceSerializationState(this);
                }
                set
                {
                    // Assigning null leaves every setting as it is.
                    if (value != null)
                    {
                        // An empty or missing string means the appearance matched its
                        // Preferences.Grid default when the snapshot was taken, so null is passed
                        // to the property setter, which hands it to Update on the existing
                        // instance. A new AppearanceConverter is created for each of these five
                        // lines, and its result is cast to Appearance.
                        EvenRows = !string.IsNullOrEmpty(value.EvenRowAppearance) ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.EvenRowAppearance) : null;
                        OddRows = !string.IsNullOrEmpty(value.OddRowAppearance) ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.OddRowAppearance) : null;
                        GroupRows = !string.IsNullOrEmpty(value.GroupRowAppearance) ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.GroupRowAppearance) : null;
                        GroupPanel = !string.IsNullOrEmpty(value.GroupPanelAppearance) ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.GroupPanelAppearance) : null;
                        ColumnPanel = !string.IsNullOrEmpty(value.ColumnPanelAppearance) ? (Appearance)new AppearanceConverter().ConvertFromInvariantString(value.ColumnPanelAppearance) : null;
                        // The four line flags are always present in a snapshot, so they are copied
                        // without any check.
                        VerticalLines = value.VerticalLines;
                        HorizontalLines = value.HorizontalLines;
                        VerticalFullSizeLines = value.VerticalFullSizeLines;
                        HorizontalFullSizeLines = value.HorizontalFullSizeLines;
                        // The snapshot constructor stores null for LightGray, so an empty string
                        // here restores LightGray. For example, a grid saved with Red vertical
                        // lines carries Red's invariant color string, while one saved with
                        // LightGray carries null and takes the else branch.
                        if (!string.IsNullOrEmpty(value.VerticalLinesColor))
                        {
                            // The invariant-culture conversion makes a color string read the same
                            // way whatever the current thread culture is.
                            TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(Color));
                            VerticalLinesColor = (Color)colorConverter.ConvertFromInvariantString(value.VerticalLinesColor);
                        }
                        else
                        {
                            VerticalLinesColor = Color.LightGray;
                        }
                        if (!string.IsNullOrEmpty(value.HorizontalLinesColor))
                        {
                            TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(Color));
                            HorizontalLinesColor = (Color)colorConverter.ConvertFromInvariantString(value.HorizontalLinesColor);
                        }
                        else
                        {
                            HorizontalLinesColor = Color.LightGray;
                        }
                    }
                }
            }

            /// <summary>
            /// The setter passes the value to Update on the held instance instead of replacing the
            /// field, so the getter keeps returning the same Appearance object for the lifetime of
            /// this GridAppearance. OddRows, GroupRows, GroupPanel and ColumnPanel follow the same
            /// pattern.
            /// </summary>
            [Description("Appearance of even rows")]
            [RefreshProperties(RefreshProperties.All)]
            public Appearance EvenRows
            {
                get
                {
                    return _evenAppearance;
                }
                set
                {
                    _evenAppearance.Update(value);
                }
            }

            [Description("Appearance of odd rows")]
            [RefreshProperties(RefreshProperties.All)]
            public Appearance OddRows
            {
                get
                {
                    return _oddAppearance;
                }
                set
                {
                    _oddAppearance.Update(value);
                }
            }

            [Description("Appearance of group rows")]
            [RefreshProperties(RefreshProperties.All)]
            public Appearance GroupRows
            {
                get
                {
                    return _groupRowAppearance;
                }
                set
                {
                    _groupRowAppearance.Update(value);
                }
            }

            /// <summary>
            /// Read-only. Content visibility makes the designer write out the members of the
            /// returned ImageSettings instead of assigning a new object.
            /// </summary>
            [Description("Settings for images in the group row")]
            [RefreshProperties(RefreshProperties.All)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
            public ImageSettings GroupRowsImageSettings
            {
                get
                {
                    return _groupRowImageSettings;
                }
            }

            /// <summary>
            /// Read-only like GroupRowsImageSettings, with its members written by the designer
            /// through Content visibility.
            /// </summary>
            [Description("Settings for text in the group row")]
            [RefreshProperties(RefreshProperties.All)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
            public TextSettings GroupRowsTextSettings
            {
                get
                {
                    return _groupRowTextSettings;
                }
            }

            /// <summary>
            /// MiddleLeft is the designer default. It matches the alignment used as the baseline in
            /// ShouldSerializeGroupRowsImageSettings.
            /// </summary>
            [DefaultValue(ContentAlignment.MiddleLeft)]
            [Description("Alignment of the text in the group row")]
            [RefreshProperties(RefreshProperties.All)]
            public ContentAlignment GroupRowsTextAlignment
            {
                get
                {
                    return _groupRowTextAlignment;
                }
                set
                {
                    // Assigning the current value does nothing. A real change is stored first, and
                    // then FireAppearanceChanged is raised only when _gridImpl is set, so an
                    // appearance not yet attached to a grid can still be changed.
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
                get
                {
                    return _groupPanelAppearance;
                }
                set
                {
                    _groupPanelAppearance.Update(value);
                }
            }

            [Description("Appearance of the column panel")]
            [RefreshProperties(RefreshProperties.All)]
            public Appearance ColumnPanel
            {
                get
                {
                    return _columnPanelAppearance;
                }
                set
                {
                    _columnPanelAppearance.Update(value);
                }
            }

            /// <summary>
            /// This setter and the other three line-flag and two color setters only store the
            /// value. Unlike GroupRowsTextAlignment, they raise no FireAppearanceChanged.
            /// </summary>
            [Description("Specifies whether the grid should display vertical lines between cells.")]
            [DefaultValue(false)]
            public bool VerticalLines
            {
                get
                {
                    return _verticalLines;
                }
                set
                {
                    _verticalLines = value;
                }
            }

            [Description("Specifies whether the grid should display horizontal lines between cells.")]
            [DefaultValue(false)]
            public bool HorizontalLines
            {
                get
                {
                    return _horizontalLines;
                }
                set
                {
                    _horizontalLines = value;
                }
            }

            /// <summary>
            /// The LightGray default here has to stay in step with the LightGray fallback in the
            /// SerializationState setter and the LightGray check in the snapshot constructor.
            /// Otherwise a default color would be saved or restored as a different one.
            /// </summary>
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

            /// <summary>
            /// Defaults to false, the same as the field in the snapshot class and the fallback
            /// passed in ReadXml.
            /// </summary>
            [Description("Specifies whether the grid should display vertical lines between cells if there are no specified rows.")]
            [DefaultValue(false)]
            public bool VerticalFullSizeLines
            {
                get { return _verticalFullSizeLines; }
                set { _verticalFullSizeLines = value; }
            }

            /// <summary>
            /// This is the only line flag that defaults to true. The snapshot field initializer and
            /// ReadXml's fallback also use true, so a snapshot without this value still means the
            /// default.
            /// </summary>
            [DefaultValue(true)]
            [Description("Specifies whether the grid should display horizontal lines between cells if there are no specified columns.")]
            public bool HorizontalFullSizeLines
            {
                get { return _horizontalFullSizeLines; }
                set { _horizontalFullSizeLines = value; }
            }

            /// <summary>
            /// The snapshot constructor calls these checks to decide whether to store a string.
            /// Each one returns true when the current value is not equal to its Preferences.Grid
            /// default, as judged by the static Equals.
            /// </summary>
            internal bool ShouldSerializeEvenRows()
            {
                return !Equals(Preferences.Grid.EvenRowsAppearance, EvenRows);
            }
            internal bool ShouldSerializeOddRows()
            {
                return !Equals(Preferences.Grid.OddRowsAppearance, OddRows);
            }
            internal bool ShouldSerializeGroupRows()
            {
                return !Equals(Preferences.Grid.GroupRowAppearance, GroupRows);
            }
            /// <summary>
            /// The baseline is a fresh ImageSettings with MiddleLeft alignment, compared through
            /// that type's Equals. The snapshot never calls this check or the TextSettings check
            /// below.
            /// </summary>
            internal bool ShouldSerializeGroupRowsImageSettings()
            {
                return !Equals(new ImageSettings { Alignment = ContentAlignment.MiddleLeft }, GroupRowsImageSettings);
            }
            internal bool ShouldSerializeGroupRowsTextSettings()
            {
                return !Equals(new TextSettings(), GroupRowsTextSettings);
            }
            internal bool ShouldSerializeColumnPanel()
            {
                return !Equals(Preferences.Grid.ColumnPanelAppearance, ColumnPanel);
            }
            internal bool ShouldSerializeGroupPanel()
            {
                return !Equals(Preferences.Grid.GroupPanelAppearance, GroupPanel);
            }

            /// <summary>
            /// Returns an empty string, so any display of this object as text shows nothing.
            /// </summary>
            public override string ToString()
            {
                return "";
            }

            /// <summary>
            /// The two-argument Equals calls are the static object.Equals. It returns true when
            /// both sides are null, false when only one is, and otherwise defers to the first
            /// argument's Equals.
            /// </summary>
            public override bool Equals(object obj)
            {
                var appearance = obj as GridAppearance;
                // The && chain stops at the first setting that differs. The appearance comparisons
                // go through the properties, which return the same fields that GetHashCode reads.
                return appearance != null
                    && Equals(appearance.GroupRows, GroupRows)
                    && Equals(appearance.GroupRowsImageSettings, GroupRowsImageSettings)
                    && Equals(appearance.GroupRowsTextSettings, GroupRowsTextSettings)
                    && Equals(appearance.GroupRowsTextAlignment, GroupRowsTextAlignment)
                    && Equals(appearance.EvenRows, EvenRows)
                    && Equals(appearance.OddRows, OddRows)
                    && Equals(appearance.GroupPanel, GroupPanel)
                    && Equals(appearance.ColumnPanel, ColumnPanel)
                    && appearance._verticalLines.Equals(_verticalLines)
                    && appearance._horizontalLines.Equals(_horizontalLines)
                    && appearance._verticalLinesColor.Equals(_verticalLinesColor)
                    && appearance._horizontalLinesColor.Equals(_horizontalLinesColor)
                    && appearance._verticalFullSizeLines.Equals(_verticalFullSizeLines)
                    && appearance._horizontalFullSizeLines.Equals(_horizontalFullSizeLines)
                    ;
            }

            /// <summary>
            /// Every setting compared in Equals is folded in here, so a new setting must be added
            /// to both methods or equal objects could hash differently. Each step multiplies by 397
            /// and XORs in the next hash: with a group-row hash a and image-settings hash b, the
            /// second step gives (a*397)^b. Overflow wraps instead of throwing.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    var hashCode = (_groupRowAppearance != null ? _groupRowAppearance.GetHashCode() : 0);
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
            }
        }

        public partial class GridAppearanceSerializationState : ISerializable, IXmlSerializable
        {
            /// <summary>
            /// These static converters are shared by all snapshots and used only by the constructor
            /// that reads a live GridAppearance.
            /// </summary>
            private static readonly TypeConverter _appearanceConverter = new AppearanceConverter();
            private static readonly TypeConverter _colorConverter = TypeDescriptor.GetConverter(typeof(Color));

            /// <summary>
            /// Each appearance and color string is either invariant converter output or null. Null
            /// means the value was at its default when the snapshot was taken.
            /// </summary>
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
            /// Starts as true so that an instance made by the parameterless constructor describes
            /// the default HorizontalFullSizeLines.
            /// </summary>
            private bool _horizontalFullSizeLines = true;

            internal GridAppearanceSerializationState(GridAppearance appearance)
            {
                // Each appearance is converted only when its ShouldSerialize check reports a
                // non-default value. Otherwise null is stored, which the SerializationState setter
                // turns back into null.
                _evenRowAppearance = appearance.ShouldSerializeEvenRows() ? _appearanceConverter.ConvertToInvariantString(appearance.EvenRows) : null;
                _oddRowAppearance = appearance.ShouldSerializeOddRows() ? _appearanceConverter.ConvertToInvariantString(appearance.OddRows) : null;
                _groupRowAppearance = appearance.ShouldSerializeGroupRows() ? _appearanceConverter.ConvertToInvariantString(appearance.GroupRows) : null;
                _groupPanelAppearance = appearance.ShouldSerializeGroupPanel() ? _appearanceConverter.ConvertToInvariantString(appearance.GroupPanel) : null;
                _columnPanelAppearance = appearance.ShouldSerializeColumnPanel() ? _appearanceConverter.ConvertToInvariantString(appearance.ColumnPanel) : null;
                // Colors are compared with LightGray. A LightGray color leaves null, and any other
                // color is stored as its invariant converter string.
                _verticalLinesColor = !Equals(appearance.VerticalLinesColor, Color.LightGray) ? _colorConverter.ConvertToInvariantString(appearance.VerticalLinesColor) : null;
                _horizontalLinesColor = !Equals(appearance.HorizontalLinesColor, Color.LightGray) ? _colorConverter.ConvertToInvariantString(appearance.HorizontalLinesColor) : null;
                _horizontalLinesColor = !Equals(appearance.HorizontalLinesColor, Color.LightGray) ? _colorConverter.ConvertToInvariantString(appearance.HorizontalLinesColor) : null;
                // The flags are copied whether or not they are at their defaults.
                _verticalLines = appearance.VerticalLines;
                _horizontalLines = appearance.HorizontalLines;
                _verticalFullSizeLines = appearance.VerticalFullSizeLines;
                _horizontalFullSizeLines = appearance.HorizontalFullSizeLines;
            }

            /// <summary>
            /// A public parameterless constructor is what XmlSerializer needs to create the object
            /// before calling ReadXml. All fields then keep their initial values.
            /// </summary>
            public GridAppearanceSerializationState()
            {

            }

            /// <summary>
            /// The binary deserialization constructor. Its keys must match those written in
            /// GetObjectData, because GetBoolean and GetString throw SerializationException when a
            /// key is missing.
            /// </summary>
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

            /// <summary>
            /// These read-only accessors are read by the GridAppearance.SerializationState setter.
            /// </summary>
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

            /// <summary>
            /// Writes all eleven fields under the keys that the deserialization constructor reads.
            /// Null strings are written as null, so a default value stays null when it is read
            /// back.
            /// </summary>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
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

            /// <summary>
            /// Returns null, which is the usual value for IXmlSerializable.GetSchema.
            /// </summary>
            public XmlSchema GetSchema()
            {
                return null;
            }

            /// <summary>
            /// Reads every value from attributes of the current element. The XmlReader indexer
            /// returns null for a missing attribute, which leaves that string at its default
            /// meaning. The fallbacks passed to ParseToBool match the properties' DefaultValue
            /// settings: false for three flags and true for horizontalFullSizeLines.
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
                _horizontalFullSizeLines = ParseToBool(reader["horizontalFullSizeLines"], true);
            }
        }
    }
}
