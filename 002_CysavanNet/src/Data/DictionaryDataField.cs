using System.Collections;
using System.Drawing.Design;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Data
{
    /// <summary>
    /// A data field that handles a data as a dictionary.
    /// </summary>
    internal sealed class DictionaryDataField : IDataField
    {
        private readonly IDictionary collection;
        private readonly DictionaryDataAccessor dataAccessor;
        private readonly int index;
        private readonly string key;

        /// <summary>
        /// Initializes a new instance of the <see cref="DictionaryDataField" /> class.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="key">The key.</param>
        /// <param name="index">The index.</param>
        public DictionaryDataField(DictionaryDataAccessor dataAccessor, IDictionary collection, string key, int index)
        {
            this.dataAccessor = dataAccessor;
            this.collection = collection;
            this.key = key;
            this.index = index;
        }

        #region IDataField Members

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public string Id
        {
            get { return key; }
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        public int Index
        {
            get { return index; }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName
        {
            get { return key; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the format.
        /// </summary>
        public IFormat Format
        {
            get { return null; }
        }

        /// <summary>
        /// Returns true if the field is browsable.
        /// </summary>
        public bool Browsable
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true if the field is bindable.
        /// </summary>
        public bool Bindable
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is readonly.
        /// </summary>
        public bool Readonly
        {
            get { return collection.IsReadOnly; }
        }

        /// <summary>
        /// Gets the type of the field.
        /// </summary>
        public System.Type FieldType
        {
            get
            {
                // The type comes from the current value. It is null while the key is missing or
                // its value is null, and it can change when the stored value changes.
                var currentValue = Value;
                return currentValue == null ? null : currentValue.GetType();
            }
        }

        /// <summary>
        /// Gets the UI type editor.
        /// </summary>
        public UITypeEditor Editor
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the data accessor.
        /// </summary>
        public IDataAccessor DataAccessor
        {
            get { return dataAccessor; }
        }

        /// <summary>
        /// Gets or sets the value of the field.
        /// </summary>
        public object Value
        {
            // A missing key reads as null, the same as a key whose stored value is null.
            get { return collection.Contains(key) ? collection[key] : null; }
            set
            {
                // Read-only collections are reported through the exception manager before any
                // write is tried.
                if (Readonly)
                {
                    ExceptionManager.NotSupportedException("Attempt to set a value to the read-only data accessor");
                }

                // Only existing keys are updated; setting a value for a missing key does nothing
                // and does not add the entry.
                if (collection.Contains(key))
                {
                    collection[key] = value;
                }
            }
        }

        /// <summary>
        /// Returns <c>true</c> if this field is a composite field and can have other sub-fields. Otherwise returns <c>false</c>.
        /// </summary>
        public bool IsComposite
        {
            get { return false; }
        }

        /// <summary>
        /// Returns <c>true</c> for hierarchically placed fields which has children with indent. Otherwise returns <c>false</c>.
        /// </summary>
        public bool IsHierarchical
        {
            get { return false; }
        }

        /// <summary>
        /// Tell that the field changed.
        /// </summary>
        public void NotifyUpdate()
        {
            // Raises the change through the owning accessor, so listeners receive this field
            // instance.
            dataAccessor.FireFieldChanged(this);
        }
        #endregion
    }
}
