using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;
namespace Cysavan.Net.Data
{
    /// <summary>
    /// Represent simple data as IDataAccessor
    /// </summary>
    public class PrimitiveTypeAccessor : IDataAccessor, IDataField
    {
        #region Members

        /// <summary>
        /// The wrapped value serves as both the accessor's data object and the single field's
        /// value, so replacing it through Value also changes what DataObject returns.
        /// </summary>
        private Object data;
        #endregion

        #region Constructors

        /// <summary>
        /// Accept primitive value
        /// </summary>
        public PrimitiveTypeAccessor(Object data)
        {
            // Null is accepted here, but FieldType and Editor call GetType on this value, so they
            // need a non-null value at the moment they are read.
            this.data = data;
        }

        #endregion

        #region IDataAccessor Members
        #region IEnumerable<IDataField> Members

        /// <summary>
        /// Each call creates a fresh enumerator that yields this same instance as the only field.
        /// This matches Count of 1 and the index-0 lookup.
        /// </summary>
        public IEnumerator<IDataField> GetEnumerator()
        {

            return new Enumerator(this);
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Lookup by name is not offered, consistent with SupportsIdentifiers returning false. The
        /// null return is reached only if the ExceptionManager.Throw call returns.
        /// </summary>
        IDataField IDataAccessor.this[string id]
        {
            get {
                ExceptionManager.Throw(NotSupportedExceptionType.AccessorNotSupportId);
                return null;
            }
        }

        /// <summary>
        /// The accessor is its own single field. Index 0 gives this instance, and any other index,
        /// including a negative one, gives null rather than throwing.
        /// </summary>
        IDataField IDataAccessor.this[int index]
        {
            get {
                if (index != 0)
                    return null;
                return this;
            }
        }

        public bool SupportsIdentifiers
        {
            get {
                return false;
            }
        }

        public bool SupportsNotifications
        {
            get {
                return true;
            }
        }

        public int Count
        {
            get {
                return 1;
            }
        }

        public object DataObject
        {
            get { return data; }
        }

        /// <summary>
        /// Raised only through FireFieldChanged, which NotifyUpdate calls. Assigning Value does not
        /// raise it, so code that changes Value calls NotifyUpdate afterwards to inform
        /// subscribers.
        /// </summary>
        public event EventHandler<FieldChangedEventArgs> FieldChanged;


        #endregion

        #region IDataField Members

        /// <summary>
        /// The event arguments carry this accessor as the source together with the changed field,
        /// which for this class is the same object.
        /// </summary>
        internal void FireFieldChanged(IDataField field)
        {
            if (FieldChanged != null)
                FieldChanged(this, new FieldChangedEventArgs(this, field));
        }
        /// <summary>
        /// There is no identifier, matching the absence of name lookup. DisplayName gives an empty
        /// string rather than null.
        /// </summary>
        public string Id
        {
            get {
                return null;
            }
        }

        public int Index
        {
            get {
                return 0;
            }
        }

        public string DisplayName
        {
            get {
                return "";
            }
        }
        public string Description
        {
            get {
                return null;
            }
        }
        public IFormat Format
        {
            get {
                return null;
            }
        }

        public bool Browsable
        {
            get { return true; }
        }
        public bool Bindable
        {
            get {
                return true;
            }
        }

        public bool Readonly
        {
            get {
                return false;
            }
        }

        public UITypeEditor Editor
        {
            get {
                // The editor is looked up from the runtime type of the current value, so it can
                // change after Value is assigned a value of another type.
                return (UITypeEditor)TypeDescriptor.GetEditor(data.GetType(), typeof(UITypeEditor));
            }
        }

        public Type FieldType
        {
            // Reports the runtime type of the stored value rather than a declared type.
            get { return data.GetType(); }
        }

        public IDataAccessor DataAccessor
        {
            get { return this; }
        }

        public object Value
        {
            get {
                return data;
            }
            set {
                // Replacing the value raises no event here, unlike UnboundValueAccessor.SetValue.
                this.data = value;
            }
        }
        public void NotifyUpdate()
        {
            this.FireFieldChanged(this);
        }
        #endregion
        /// <summary>
        /// Enumerates the one field. Position -1 is before the start, 0 is on the field, and
        /// anything higher is past the end.
        /// </summary>
        private class Enumerator : IEnumerator<IDataField>
        {
            readonly PrimitiveTypeAccessor accessor;
            int id = -1;
            public Enumerator(PrimitiveTypeAccessor accessor)
            {
                this.accessor = accessor;
            }

            public void Dispose()
            {

            }

            public bool MoveNext()
            {
                id++;
                // Only the first call after creation or Reset returns true, moving -1 to 0. Later
                // calls push the position to 1, 2 and on, and return false.
                return id == 0;
            }

            public void Reset()
            {
                id = -1;
            }
            public IDataField Current
            {
                get {
                    // Before the first MoveNext and after the end, Current gives null instead of
                    // throwing.
                    if (id != 0)
                        return null;

                    return accessor;
                }
            }

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get {
                    return Current;
                }
            }

            #endregion
        }
    }
}
namespace Cysavan.Net.Data
{
    /// <summary>
    /// Provide accessor for unbound value in grid view.
    /// </summary>
    public sealed class UnboundValueAccessor : IDataAccessor
    {
        #region UnboundPropertyEnumerator
        /// <summary>
        /// Walks the stored values and wraps each key in an UnboundValueField on demand. The
        /// field's Index comes from keyindexmap, not from how far the walk has gone.
        /// </summary>
        sealed class UnboundEnumerator : IEnumerator<IDataField>
        {
            readonly UnboundValueAccessor dataAccessor;
            /// <summary>
            /// The dictionary enumerator over values is taken at construction, and Dispose and
            /// Reset pass through to it.
            /// </summary>
            readonly IEnumerator<KeyValuePair<string, object>> enumerator;

            /// <summary>
            /// Caches the field built for the current entry, so repeated reads of Current return
            /// the same instance. MoveNext and Reset clear it so the next entry gets its own field.
            /// </summary>
            IDataField current = null;

            public UnboundEnumerator(UnboundValueAccessor accessor)
            {
                this.dataAccessor = accessor;
                this.enumerator = accessor.values.GetEnumerator();
            }

            #region IEnumerator Members

            public void Dispose()
            {
                current = null;
                enumerator.Dispose();
            }

            public bool MoveNext()
            {
                this.current = null;;
                // Adding a new key through SetValue while this walk is open modifies the values
                // dictionary, which makes the dictionary enumerator throw
                // InvalidOperationException on its next MoveNext.
                return enumerator.MoveNext();
            }

            public void Reset()
            {
                this.current = null;
                enumerator.Reset();
            }

            #endregion
            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get {
                    return this.Current;
                }
            }

            #endregion
            #region IEnumerator<IDataField> Members

            public IDataField Current
            {
                get {
                    if (current == null)
                    {

                        KeyValuePair<string, object> kvp = enumerator.Current;
                        string id = kvp.Key;
                       
                        // SetValue adds each key to values and keyindexmap together, so every key
                        // met here is present in keyindexmap.
                        current = new UnboundValueField(dataAccessor, id, dataAccessor.keyindexmap[id]);


                    }
                    return current;
                }
            }

            #endregion
        }
        #endregion
        #region Events
        /// <summary>
        /// Raised by SetValue when a key is new or its value differs, and by NotifyUpdate whenever
        /// it is called.
        /// </summary>
        public event EventHandler<FieldChangedEventArgs> FieldChanged;
        #endregion



        #region Members
        #region Private Members
        /// <summary>
        /// List of index/key pairs
        /// </summary>
        private readonly IList<string> indexkeymap = new List<string>();

        /// <summary>
        /// List of key/index pairs
        /// </summary>
        private readonly IDictionary<string, int> keyindexmap = new Dictionary<string, int>();
        /// <summary>
        /// Stores values keyed by field id. SetValue grows indexkeymap, keyindexmap and this
        /// dictionary together, and nothing here removes from them, so they hold the same keys and
        /// an index stays fixed once given. For example, setting "A" then "B" gives A index 0 and B
        /// index 1 in both maps.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        #endregion
        #endregion
        #region Constructors
        public UnboundValueAccessor()
        {
        }
        #endregion
        #region IDataAccessor Members
        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
        #region IEnumerable<IDataField> Members

        /// <summary>
        /// Each call returns a new enumerator positioned before the first stored value.
        /// </summary>
        public IEnumerator<IDataField> GetEnumerator()
        {
            return new UnboundEnumerator(this);
        }

        #endregion
        /// <summary>
        /// Never adds a key. An unknown id yields a field whose index is the next free position,
        /// the one SetValue assigns if that value is set before any other new key. For example,
        /// with A and B stored, this["C"] has Index 2 and Value null until assigned.
        /// </summary>
        public IDataField this[string id]
        {
            get {
                if(id == null)
                {
                    throw new ArgumentNullException("Key");
                }

                int index;
                if (!values.ContainsKey(id))
                    index = indexkeymap.Count;
                else
                    index = keyindexmap[id];
                    

                return new UnboundValueField(this, id, index);
            }
        }

        public IDataField this[int index]
        {
            get {
                // Only indexes of stored keys give a field, and an out-of-range index, including a
                // negative one, gives null. Each call builds a new handle over the same stored
                // value.
                if (index >= 0 && index < indexkeymap.Count)
                    return new UnboundValueField(this, indexkeymap[index], index);
                return null;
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
            get {
                // Counts keys that have been set, not ids that were only looked up through the
                // string indexer.
                return indexkeymap.Count;
            }
        }

        public object DataObject
        {
            // There is no single backing object, because the values live in the internal
            // dictionary.
            get { return null; }
        }

        #endregion

        #region Internals

        /// <summary>
        /// A missing key and a stored null both return null, so callers cannot tell them apart
        /// here.
        /// </summary>
        internal object GetValue(UnboundValueField dataField)
        {
            object value;
            if (values.TryGetValue(dataField.Id, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Stores the value under the field's id and raises FieldChanged only when something
        /// changed: a new key, or a value not equal by Object.Equals to the old one. For example,
        /// setting "A" to 5 twice raises the event once.
        /// </summary>
        internal void SetValue(UnboundValueField dataField, object value)
        {

            bool notify;
            if (values.ContainsKey(dataField.Id))
            {
                notify = !Object.Equals( values[dataField.Id] ,value);
                values[dataField.Id] = value;
            }
            else
            {
                notify = true;
                // values.Count before the add equals the number of existing keys, so the new key
                // gets the next index, matching its position in indexkeymap after the Add below.
                // The ContainsKey check above keeps these Add calls from meeting a duplicate key.
                keyindexmap.Add(dataField.Id, values.Count);
                indexkeymap.Add(dataField.Id);
                values.Add(dataField.Id, value);
            }
            // NotifyUpdate checks for subscribers again, so the check here only skips the call.
            if(notify &&FieldChanged != null)
            {
                NotifyUpdate(dataField);
            }
        }

        /// <summary>
        /// Fields also call this to report changes made outside SetValue, such as changes inside a
        /// stored object. It raises the event even when no value compares different.
        /// </summary>
        internal void NotifyUpdate(IDataField field)
        {
            if (FieldChanged != null )
            {
                FieldChanged(this, new FieldChangedEventArgs(this, field));
            }
        }
        #endregion
    }
    #region UnboundValueField
    /// <summary>
    /// Represent the column, will be release to grid.
    /// </summary>
    sealed class UnboundValueField : IDataField
    {
        #region Members
        /// <summary>
        /// Each field is a lightweight handle of accessor, id and index. The value is read and
        /// written through the accessor every time, so several handles with the same id share one
        /// value.
        /// </summary>
        readonly UnboundValueAccessor accessor;
        readonly string id;
        readonly int index;
        #endregion
        #region Constructors
        public UnboundValueField(UnboundValueAccessor accessor, string id, int index)
        {
            this.accessor = accessor;
            this.id = id;
            this.index = index;
        }
        #endregion
        #region IDataField Members

        public string Id
        {
            get {
                return id;
            }
        }

        public int Index
        {
            get {
                return index;
            }
        }

        public string DisplayName
        {
            get {
                return id;
            }
        }

        public string Description
        {
            get {
                return null;
            }
        }
        public IFormat Format
        {
            get {
                return null;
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
            get {
                return false;
            }
        }

        /// <summary>
        /// Derived from the stored value on each read. It is null while no value is set or the
        /// value is null, and it changes if a value of another type is stored.
        /// </summary>
        public System.Type FieldType
        {
            get {
                object value = accessor.GetValue(this);
                if (value == null)
                    return null;

                return value.GetType();
            }
        }

        public System.Drawing.Design.UITypeEditor Editor
        {
            get { return null; }
        }

        #endregion
        #region IDataField members

        public IDataAccessor DataAccessor
        {
            get { return accessor; }
        }

        public object Value
        {
            get {
                return accessor.GetValue(this);
            }
            set {
                // Storage is keyed entirely by Id, which is why a null id is checked here before
                // SetValue uses it as a dictionary key.
                if (id == null) // no index based
                    ExceptionManager.NotSupportedException(NotSupportedExceptionType.AccessorNotSupportId);
                accessor.SetValue(this, value);
            }
        }
        public void NotifyUpdate()
        {
            // Delegates to the accessor, so subscribers see the accessor as sender and this handle
            // as the field.
            accessor.NotifyUpdate(this);
        }
        #endregion
    }
    #endregion
}
namespace Cysavan.Net.Data
{
    /// <summary>
    /// Get value from value
    /// </summary>
    public sealed class ValueGetter : IGetter
    {

        #region Members
        /// <summary>
        /// Fixed at construction, so GetValue returns the same reference on every call.
        /// </summary>
        readonly object value;
        #endregion
        #region Constructors

        public ValueGetter(object value)
        {
            this.value = value;
        }
		#endregion
		#region IValueGetter Members
		public object GetValue()
		{
			return value;
		}
		#endregion
    }
}
namespace Cysavan.Net.Design
{
    /// <summary>
    /// Maps appearance to constructor.
    /// </summary>
    class AppearanceTypeConverter : ExpandableObjectConverter
    {

        public AppearanceTypeConverter()
        {
        }

        /// <summary>
        /// InstanceDescriptor lets designer serialization write an Appearance as a constructor
        /// call. String supports the short text shown for the property.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);

        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is Cysavan.Net.Ui.Appearance)
            {
                // Returns a fixed label instead of the object's contents. The sub-properties are
                // reached through the expansion that ExpandableObjectConverter provides.
                if (destinationType == typeof(string))
                    return "(Appearance)";
                if (destinationType == typeof(InstanceDescriptor))
                {
                    Cysavan.Net.Ui.Appearance appearance = (Cysavan.Net.Ui.Appearance)value;
                    object[] args;
                    Type[] argumentTypes;

                    // With the gradient off, only the two colors are written, so the two-argument
                    // constructor is picked and the gradient end color and direction are not
                    // serialized. With it on, all five values are written.
                    if (appearance.GradientEnabled)
                    {
                        args = new object[]{
                            appearance.ForeColor,
                            appearance.BackColor,
                            appearance.GradientEnabled,
                            appearance.GradientEndBackColor,
                            appearance.GradientDirection
                        };

                        argumentTypes = new Type[]{
                            typeof(System.Drawing.Color), 
                            typeof(System.Drawing.Color), 
                            typeof(bool), 
                            typeof(System.Drawing.Color), 
                            typeof(Cysavan.Net.Ui.GradientDirection)
                        };
                    }
                    else
                    {
                        args = new object[]{
                            appearance.ForeColor, 
                            appearance.BackColor  
                        };
                        argumentTypes = new Type[]{
                            typeof(System.Drawing.Color), 
                            typeof(System.Drawing.Color), 
                        };
                    }

                    // GetConstructor matches exact parameter types in order, so argumentTypes must
                    // line up with args. It returns null when no public constructor matches.
                    System.Reflection.ConstructorInfo constructor = typeof(Cysavan.Net.Ui.Appearance).GetConstructor(argumentTypes);
                    InstanceDescriptor instance = new InstanceDescriptor(constructor, args);
                    return instance;
                }
            }


            // Values that are not an Appearance, and target types other than the two above, go to
            // the base converter.
            return base.ConvertTo(context, culture, value, destinationType);


        }
    }
}
namespace Cysavan.Net.Design
{
    /// <summary>
    /// Maps column to constructor.
    /// </summary>
    class ColumnTypeConverter : ExpandableObjectConverter
    {

        public ColumnTypeConverter()
        {
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only InstanceDescriptor is added here, so conversion to string falls to the base
            // converter.
            if (destinationType == typeof(InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destinationType);

        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is Cysavan.Net.Ui.Column)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    Cysavan.Net.Ui.Column column = (Cysavan.Net.Ui.Column)value;
                    object[] args;
                    Type[] argumentTypes;


                    // The order must match the constructor parameters: id, name, width, caption
                    // alignment, visible and editable. Reading column.Appearance needs the column
                    // to have a non-null Appearance.
                    args = new object[]{
                            column.Id,
                            column.Name,
                            column.Width,
                            column.Appearance.CaptionTextAlignment,
                            column.Visible,
                            column.Editable
                        };


                        // Caption alignment is listed as a nullable ContentAlignment because
                        // GetConstructor compares exact types, and a plain ContentAlignment would
                        // not match a nullable parameter.
                        argumentTypes = new Type[]{
                            typeof(string), 
                            typeof(string), 
                            typeof(int), 
                            typeof(ContentAlignment?), 
                            typeof(bool), 
                            typeof(bool)
                        };
                    

                    System.Reflection.ConstructorInfo constructor = typeof(Cysavan.Net.Ui.Column).GetConstructor(argumentTypes);
                    InstanceDescriptor instance = new InstanceDescriptor(constructor, args);
                    return instance;
                }
            }


            // Values that are not a Column, and target types other than InstanceDescriptor, go to
            // the base converter.
            return base.ConvertTo(context, culture, value, destinationType);


        }
    }
}
