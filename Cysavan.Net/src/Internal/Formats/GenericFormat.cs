/*
 * Formats and parses a data field's value with the TypeDescriptor converter for the field's
 * declared type. Format falls back to ToString when there is no type or the converter can't
 * produce a string, and a null value formats as an empty string in both paths. Parsing is possible
 * only through a converter that accepts strings.
 */
using System.ComponentModel;

using Cysavan.Net.Data;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Internal.Formats {
        internal sealed class GenericFormat: IFormat {
                
                #region Constructors
                
                public GenericFormat() {
                }
                
                #endregion
                
                #region Implementation
                
                public string Format(IDataField dataField) {
                        
                        var t = dataField.FieldType;
                        
                        var con = t == null ? null : TypeDescriptor.GetConverter(t);
                        var v = dataField.Value;
                        
                        if (con != null && con.CanConvertTo(typeof(string))) {
                                return v == null ? string.Empty : con.ConvertToString(dataField.Value);
                        }
                        
                        return v == null ? string.Empty : v.ToString();
                }
                
                /// <summary>
                /// The text is not inspected: this only tells whether a string converter exists, so
                /// text the converter would reject still returns true here.
                /// </summary>
                public bool CanParse(string text, IDataField dataField) {
                        
                        var t = dataField.FieldType;
                        
                        var con = t == null ? null : TypeDescriptor.GetConverter(t);
                        
                        if (con != null && con.CanConvertFrom(typeof(string))) {
                                return true;
                        }
                        
                        return false;
                }
                
                public void Parse(string text, IDataField dataField) {
                        
                        var t = dataField.FieldType;
                        
                        var con = t == null ? null : TypeDescriptor.GetConverter(t);
                        
                        // Null text, a missing type or a converter without string support leaves
                        // the field's value unchanged, with no error.
                        if (text != null && con != null && con.CanConvertFrom(typeof(string))) {
                                dataField.Value = con.ConvertFromString(text);
                        }
                }
                
                #endregion
        }
}
