/*
 * Wraps one field of an inspected row as a fixed record of diagnostic fields, one for each
 * FieldType member, so it can be shown as rows in a grid. InspectedObject acts as both the
 * accessor and the enumerable. Enumeration and both indexers build a new InspectedField on each
 * request, and each one reads from the wrapped field, its column and the optional format and
 * editor overrides. Only CellValue and Value accept writes. CanNavigate and CanExpand decide
 * whether the value can be drilled into, and NotifyUpdate raises FieldChanged on the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using Cysavan.Net.Data;
using Cysavan.Net.Editors;
using Cysavan.Net.Formats;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Formats;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Diagnostics
{
    sealed class InspectedObject : IEnumerable<IDataField>, IDataAccessor
    {
        /// <summary>
        /// May be null, in which case the Column field reads null.
        /// </summary>
        readonly Column column;
        readonly UITypeEditor editor;
        readonly IDataField field;
        /// <summary>
        /// Optional overrides. When they are null, CellValue uses the wrapped field's own format
        /// and editor.
        /// </summary>
        readonly IFormat format;
        /// <summary>
        /// Only stored here; callers set it and read it back to track whether child rows were
        /// added.
        /// </summary>
        bool populatedWithChildren;

        /// <summary>
        /// One editor shared by all instances and handed out for every Value field.
        /// </summary>
        static readonly ConvertibleValueEditor convertibleValueEditor = new ConvertibleValueEditor();

        /// <summary>
        /// Member order fixes each field's Index, the enumeration order, Count and the numbers the
        /// int indexer accepts. Adding, removing or reordering members changes all of these.
        /// </summary>
        internal enum FieldType
        {
            Id,
            Index,
            Column,
            Value,
            CellValue,
            FieldType,
            Navigate
        }
        public InspectedObject(IDataField field, Column column, IFormat format, UITypeEditor editor)
        {
            this.field = field;
            this.column = column;
            this.format = format;
            this.editor = editor;
        }
        public IDataField UnderlyingField
        {
            get { return this.field; }
        }
        public bool PopulatedWithChildren
        {
            get { return populatedWithChildren; }
            set { populatedWithChildren = value; }
        }
        public bool CanExpand
        {
            get
            {
                object value = this.field.Value;

                // Requires navigability and a non-empty collection. Example: a List holding 3
                // items gives true, and an empty List gives false because the Count test fails.
                return CanNavigate && value is ICollection && ((ICollection)value).Count > 0;
            }
        }
        public bool CanNavigate
        {
            get
            {
                object value = this.field.Value;
                // Primitives, other value types, strings and StringBuilders are not navigable; any
                // other non-null value starts out as navigable.
                bool result = value != null && !value.GetType().IsPrimitive && !value.GetType().IsValueType && !(value is string) && !(value is StringBuilder);
                // For collections, this overrides the previous result: the collection is navigable
                // only when it is non-empty.
                if (value is ICollection)
                    result = ((ICollection)value).Count > 0;

                // Types from the library's Ui namespace are excluded. Appending the dot lets
                // "Cysavan.Net.Ui" itself match as well as its sub-namespaces, and a null
                // namespace becomes just ".".
                if (result)
                    result = !(value.GetType().Namespace + ".").Contains("Cysavan.Net.Ui.");

                // Composite fields are always navigable, even though their Value is null and every
                // check above failed.
                if (this.field is CompositeField)
                    result = true;

                return result;
            }
        }
        public object Value
        {
            get { return this.field.Value; }
        }
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public IEnumerator<IDataField> GetEnumerator()
        {
            // Each call starts a new walk over the FieldType values.
            return new Enumerator(this);
        }
        #region Nested type: Enumerator
        class Enumerator : IEnumerator<IDataField>
        {
            readonly IEnumerator baseEnumerator;
            readonly InspectedObject owner;
            public Enumerator(InspectedObject owner)
            {
                this.owner = owner;
                // Enum.GetValues returns the members in ascending numeric order, so fields come
                // out from Id to Navigate.
                baseEnumerator = Enum.GetValues(typeof(FieldType)).GetEnumerator();
            }
            #region IEnumerator<IDataField> Members
            public void Dispose()
            {
                ;
            }
            public bool MoveNext()
            {
                return baseEnumerator.MoveNext();
            }
            public void Reset()
            {
                baseEnumerator.Reset();
            }
            #endregion
            #region IEnumerator Members
            object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }
            #endregion
            public IDataField Current
            {
                // Builds a new field on every read, so two reads of Current give separate but
                // equivalent objects.
                get { return new InspectedField(owner, (FieldType)baseEnumerator.Current); }
            }
        }
        #endregion
        #region Nested type: InspectedField
        sealed class InspectedField : IDataField
        {
            readonly InspectedObject.FieldType fieldType;
            readonly InspectedObject owner;
            public InspectedField(InspectedObject owner, InspectedObject.FieldType fieldType)
            {
                this.owner = owner;
                this.fieldType = fieldType;
            }
            #region IDataField Members
            public string Id
            {
                get
                {
                    // The FieldType member is reported as "Type", which differs from its enum
                    // name. The string indexer parses enum names, so it does not accept "Type".
                    switch (fieldType)
                    {
                        case InspectedObject.FieldType.CellValue:
                            return "CellValue";
                        case InspectedObject.FieldType.Column:
                            return "Column";
                        case InspectedObject.FieldType.FieldType:
                            return "Type";
                        case InspectedObject.FieldType.Id:
                            return "Id";
                        case InspectedObject.FieldType.Index:
                            return "Index";
                        case InspectedObject.FieldType.Navigate:
                            return "Navigate";
                        case InspectedObject.FieldType.Value:
                            return "Value";
                        default:
                            return null;
                    }
                }
            }
            public int Index
            {
                // The enum's numeric value: Id is 0 and Navigate is 6.
                get { return (int)fieldType; }
            }
            public string DisplayName
            {
                get { return Id; }
            }
            public string Description
            {
                get
                {
                    return null;
                }
            }
            public IFormat Format
            {
                get
                {
                    // Only CellValue carries a format, taken from the override first and then from
                    // the wrapped field.
                    if (!Equals(InspectedObject.FieldType.CellValue, fieldType))
                        return null;
                    return owner.format ?? owner.field.Format;
                }
            }
            public bool Browsable
            {
                get { return true; }
            }
            public bool Bindable
            {
                get { return true; }
            }
            public bool Readonly
            {
                // Value and CellValue are editable only when the wrapped field is writable. Every
                // other field is always read-only.
                get
                {
                    switch (fieldType)
                    {
                        case InspectedObject.FieldType.Value:
                        case InspectedObject.FieldType.CellValue:
                            return owner.field.Readonly;
                        default:
                            return true;
                    }
                }
            }
            public UITypeEditor Editor
            {
                get
                {
                    // CellValue uses the override editor or else the field's own editor. Value
                    // always uses the shared convertible editor.
                    switch (fieldType)
                    {
                        case InspectedObject.FieldType.CellValue:
                            return owner.editor ?? owner.field.Editor;

                        case InspectedObject.FieldType.Value:
                            return convertibleValueEditor;
                        default:
                            return null;
                    }
                }
            }
            public Type FieldType
            {
                get
                {
                    switch (fieldType)
                    {
                        case InspectedObject.FieldType.Id:
                        case InspectedObject.FieldType.Column:
                        case InspectedObject.FieldType.FieldType:
                            return typeof(string);
                        case InspectedObject.FieldType.Index:
                            return typeof(int);
                        case InspectedObject.FieldType.CellValue:
                            object val = owner.field.Value;

                            // A non-empty collection is displayed as a summary string, so its type
                            // is reported as string to match what the Value getter returns.
                            if (owner.CanExpand && val is ICollection)
                                return typeof(string);
                            return owner.field.FieldType;
                        case InspectedObject.FieldType.Value:
                            return typeof(string);
                        default:
                            return null;
                    }
                }
            }
            public IDataAccessor DataAccessor
            {
                get
                {
                    // Every field returns its owner as accessor, so edits and change notifications
                    // route through this InspectedObject.
                    return owner;
                }
            }
            public object Value
            {
                get
                {
                    switch (fieldType)
                    {
                        case InspectedObject.FieldType.Id:
                            return owner.field.Id;
                        case InspectedObject.FieldType.Index:
                            return owner.field.Index;
                        case InspectedObject.FieldType.Column:
                            if (owner.column == null)
                                return null;
                            return owner.column.Name;
                        case InspectedObject.FieldType.CellValue:
                            object val = owner.field.Value;

                            // Example: a navigable list of 4 items reads as "Collection [4]"
                            // instead of the list itself.
                            if (owner.CanExpand && val is ICollection)
                                return string.Format("Collection [{0}]", ((ICollection)val).Count);
                            return val;
                        case InspectedObject.FieldType.Value:
                            object vl = owner.field.Value;
                            // The text form of the wrapped value; null stays null rather than
                            // becoming an empty string.
                            if (vl == null)
                                return vl;
                            return vl.ToString();
                        case InspectedObject.FieldType.FieldType:
                            if (owner.field.FieldType == null)
                                return null;
                            return owner.field.FieldType.ToString();
                        default:
                            return null;
                    }
                }
                set
                {
                    // CellValue writes go straight to the wrapped field, Value writes are parsed
                    // as text, and writes to any other field are ignored.
                    if (Equals(InspectedObject.FieldType.CellValue, fieldType))
                        owner.field.Value = value;
                    else if (Equals(InspectedObject.FieldType.Value, fieldType))
                    {
                        // The format falls back from the override to the field's format, and then
                        // to a new GenericFormat.
                        IFormat format = owner.format ?? owner.field.Format ?? new GenericFormat();

                        // Parse receives the wrapped field and its result is not used, so any
                        // effect comes from Parse acting on that field. A failed parse is
                        // swallowed and the field keeps its old value.
                        if (format.CanParse(value.ToString(), owner.field))
                        {
                            try
                            {
                                format.Parse(value.ToString(), owner.field);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            public bool IsComposite
            {
                get
                {
                    return false;
                }
            }
            public bool IsHierarchical
            {
                get
                {
                    return false;
                }
            }
            public void NotifyUpdate()
            {
                // Reports this field as changed on the owner; nothing happens when no handler is
                // attached.
                if (owner.fieldChanged != null)
                    owner.fieldChanged(owner, new FieldChangedEventArgs(owner, this));
            }
            #endregion
        }
        #endregion
        #region IDataAccessor Members
        /// <summary>
        /// A private backing delegate, which the nested InspectedField can invoke directly.
        /// </summary>
        event EventHandler<FieldChangedEventArgs> fieldChanged;
        public event EventHandler<FieldChangedEventArgs> FieldChanged
        {
            add { fieldChanged += value; }
            remove { fieldChanged -= value; }
        }
        IDataField IDataAccessor.this[string id]
        {
            get
            {
                try
                {
                    // Accepts case-sensitive enum names or numeric strings such as "3". Any name
                    // that fails to parse returns null instead of throwing.
                    return new InspectedField(this, (FieldType)Enum.Parse(typeof(FieldType), id));
                }
                catch
                {
                    return null;
                }
            }
        }
        IDataField IDataAccessor.this[int index]
        {
            get
            {
                // Enum.ToObject does no range check, so an index outside 0 to 6 gives a field
                // whose getters all fall into their default cases.
                FieldType fType = (FieldType)Enum.ToObject(typeof(FieldType), index);
                return new InspectedField(this, fType);
            }
        }
        public bool SupportsIdentifiers
        {
            get { return true; }
        }
        public bool SupportsNotifications
        {
            get { return true; }
        }
        public int Count
        {
            // Seven, one for each FieldType member.
            get { return Enum.GetValues(typeof(FieldType)).Length; }
        }
        public object DataObject
        {
            // There is no backing object; values are reached only through the fields.
            get { return null; }
        }

        public IList<IDataField> HierarchicalFields
        {
            get
            {
                return null;
            }
        }
        #endregion
    }
}
