/*
 * Read-only wrapper around the field a group is built from. It snapshots the parent field's value
 * when created and forwards descriptive metadata (id, index, names, format, type, browsability) to
 * the parent. It always reports itself as not bindable, read-only, without an editor, and neither
 * composite nor hierarchical. With a null parent the metadata members return null or false, while
 * Id and Index throw NotSupportedException. When a GroupDataAccessor owns it, DataAccessor and
 * NotifyUpdate go through that accessor.
 */
using System;

using Cysavan.Net.Exceptions;

using Cysavan.Net.Data;
using Cysavan.Net.Formats;

using System.Drawing.Design;

namespace Cysavan.Net.Internal {
        
        internal sealed class GroupDataField: IDataField {
                
                readonly IDataField parentField;
                
                readonly GroupDataAccessor dataAccessor;
                
                /// <summary>
                /// Parent's value at construction, or null when there is no parent; later changes
                /// to the parent are not seen.
                /// </summary>
                private readonly object fieldValue;
                
                /// <summary>
                /// Runs the one-argument constructor first, so the value snapshot is taken before
                /// the owning accessor is set.
                /// </summary>
                public GroupDataField(GroupDataAccessor dataAccessor, IDataField parentField): this(parentField) {
                        this.dataAccessor = dataAccessor;
                }
                
                public GroupDataField(IDataField parentField) {
                        this.parentField = parentField;
                        if (parentField != null) {
                                fieldValue = parentField.Value;
                        }
                }
                
                public IDataField ParentField {
                        get {
                                return parentField;
                        }
                }
                
                /// <summary>
                /// Unlike DisplayName and the other metadata members, Id and Index have no null
                /// fallback and throw when there is no parent.
                /// </summary>
                public string Id {
                        
                        get {
                                if (parentField == null) {
                                        throw new NotSupportedException();
                                }
                                
                                return parentField.Id;
                        }
                }
                
                public int Index {
                        
                        get {
                                if (parentField == null) {
                                        throw new NotSupportedException();
                                }
                                
                                return parentField.Index;
                        }
                }
                
                public string DisplayName {
                        
                        get {
                                return parentField == null ? null : parentField.DisplayName;
                        }
                }
                
                public string Description {
                        
                        get {
                                return parentField == null ? null : parentField.Description;
                        }
                }
                
                public IFormat Format {
                        
                        get {
                                return parentField == null ? null : parentField.Format;
                        }
                }
                
                public bool Browsable {
                        
                        get {
                                return parentField == null ? false : parentField.Browsable;
                        }
                }
                
                /// <summary>
                /// Group fields are never bound or edited: Bindable always reports false, Readonly
                /// true and Editor null.
                /// </summary>
                public bool Bindable {
                        
                        get {
                                return false;
                        }
                }
                
                public bool Readonly {
                        
                        get {
                                return true;
                        }
                }
                
                public UITypeEditor Editor {
                        
                        get {
                                return null;
                        }
                }
                
                public Type FieldType {
                        
                        get {
                                return parentField == null ? null : parentField.FieldType;
                        }
                }
                
                public IDataAccessor DataAccessor {
                        
                        get {
                                // The owning group accessor wins. Only a field built without one
                                // falls back to the parent's accessor, and the result is null when
                                // neither exists. Through the group accessor, DataObject is null.
                                return dataAccessor ?? (parentField == null ? null : parentField.DataAccessor);
                        }
                }
                
                public object Value {
                
                        get {
                                return fieldValue;
                        }
                        
                        set {
                                // Writes are never stored: setting Value always goes to
                                // ExceptionManager, and the getter keeps returning the snapshot.
                                ExceptionManager.NotSupportedException("GroupDataField.Value");
                        }
                }
                
                public bool IsComposite {
                        get {
                                return false;
                        }
                }
                
                /// <summary>
                /// Raises FieldChanged on the owning accessor; a field created without one ignores
                /// the call.
                /// </summary>
                public void NotifyUpdate() {
                        if (dataAccessor != null) {
                                dataAccessor.NotifyUpdate(this);
                        }
                }
                
                public bool IsHierarchical {
                        get {
                                return false;
                        }
                }
        }
}
