/*
 * Presents a group row as a data accessor with exactly one field: a GroupDataField that wraps the
 * field whose value defines the group. The group's value is captured once at construction and the
 * string id comes from GroupInfo. Both the indexers and the enumerator expose only that one field.
 * FieldChanged fires only when NotifyUpdate is called, which GroupDataField does from its own
 * NotifyUpdate, even though SupportsNotifications reports false.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cysavan.Net.Exceptions;

using Cysavan.Net.Data;

namespace Cysavan.Net.Internal {
        
        internal sealed class GroupDataAccessor: IDataAccessor {
                
                /// <summary>
                /// Never null, since the constructor wraps whatever field it gets, including null,
                /// in a new GroupDataField that points back to this accessor.
                /// </summary>
                readonly GroupDataField dataField;
        
                readonly GroupInfo groupInfo;
        
                IEnumerator IEnumerable.GetEnumerator() {
                        return GetEnumerator();
                }
        
                public IEnumerator<IDataField> GetEnumerator() {
                        return new Enumerator(dataField);
                }
                
                public event EventHandler<FieldChangedEventArgs> FieldChanged;
                
                /// <summary>
                /// Value of the wrapped field at construction time, or null when no field was
                /// given; later changes to that field are not reflected.
                /// </summary>
                private readonly object groupValue;
                public object GroupValue {
                        get {
                                return groupValue;
                        }
                }
                
                public string GroupId {
                        get {
                                return groupInfo.Id;
                        }
                }
                
                IDataField IDataAccessor.this[string id] {
                        get {
                                // Checked first because reading groupInfo.Id without an id would
                                // itself go through ExceptionManager.
                                if (!groupInfo.HasId) {
                                        ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportId);
                                }
                                // The field is returned only for an id equal to the group's,
                                // compared with string.Equals; any other id yields null rather
                                // than an error.
                                return groupInfo.Id != null && groupInfo.Id.Equals(id) ? dataField : null; 
                        }
                }
                
                IDataField IDataAccessor.this[int index] {
                        get {
                                // Index 0 is the only valid position. Any other index is reported
                                // through ExceptionManager, and null is returned if that call
                                // comes back.
                                if (index == 0) {
                                        return dataField;
                                }
                                ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportIndexId);
                                return null;
                        }
                }
                
                public bool SupportsIdentifiers {
                        get {
                                return true;
                        }
                }
                
                public bool SupportsNotifications {
                        get {
                                return false;
                        }
                }
                
                private sealed class Enumerator: IEnumerator<IDataField> {
                        
                        private readonly IDataField dataField;
                        
                        /// <summary>
                        /// Number of MoveNext calls since creation or Reset; the single field is
                        /// current only while this equals 1.
                        /// </summary>
                        private int count;
                        
                        public Enumerator(IDataField dataField) {
                                this.dataField = dataField;
                        }
                        
                        public void Dispose() {

                        }
                        
                        public bool MoveNext() {
                                // First call: count becomes 1, the call returns true and Current
                                // is the field. Second call: count becomes 2, the call returns
                                // false and Current becomes null.
                                count++;
                                return count <= 1;
                        }
                        
                        public void Reset() {
                                this.count = 0;
                        }
                        
                        public IDataField Current {
                                get {
                                        return count == 1 ? dataField : null;
                                }
                        }
                        
                        object IEnumerator.Current {
                                get {
                                        return Current;
                                }
                        }
                }
                
                public int Count {
                        get {
                                return 1;
                        }
                }
                
                public object DataObject {
                        get {
                                return null;
                        }
                }
                
                public IList<IDataField> HierarchicalFields {
                        get {
                                return null;
                        }
                }
                
                public GroupDataAccessor(GroupInfo groupInfo, IDataField dataField) {
                        this.groupInfo = groupInfo;
                        
                        // The wrapper is built before groupValue is read. groupInfo is used only
                        // later, by GroupId and the string indexer.
                        this.dataField = new GroupDataField(this, dataField);
                        this.groupValue = dataField == null ? null : dataField.Value;
                }
                
                #region Internal methods
                
                /// <summary>
                /// Raises FieldChanged with this accessor and the changed field; without
                /// subscribers it does nothing.
                /// </summary>
                internal void NotifyUpdate(IDataField field) {
                        if (FieldChanged != null) {
                                FieldChanged(this, new FieldChangedEventArgs(this, field));
                        }
                }

                #endregion
        }
}
