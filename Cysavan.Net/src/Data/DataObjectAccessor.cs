/*
 * Adds change notification to DataObjectAccessorBase for a plain object. The first FieldChanged
 * handler hooks the object's PropertyChanged, and removing the last handler unhooks it. Each
 * PropertyChanged is raised again as FieldChanged for the matching field, for every field when no
 * name is given, or as a DummyField when the name resolves to nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using Cysavan.Net.Internal;
using Cysavan.Net.Formats;

namespace Cysavan.Net.Data
{
	/// <summary>
	/// Implements IDataAccessor over object properties and 
	/// provides change notification if object supports INotifyPropertyChanged.
	/// </summary>
	public sealed class DataObjectAccessor : DataObjectAccessorBase
	{
		public DataObjectAccessor(object dataObject)
            : base(dataObject)
		{}

        /// <summary>
        /// Gets a value indicating whether the accessor supports notifications.
        /// </summary>
        public override bool SupportsNotifications
        {
            get { return DataObject is INotifyPropertyChanged; }
        }

		#region DataAccessor

		public override event EventHandler<FieldChangedEventArgs> FieldChanged
		{
			add
			{
				// The first-subscriber test and the delegate update share one lock, while the
				// PropertyChanged hook runs after the lock is released.
				INotifyPropertyChanged notify;
				lock (this)
				{
					notify = _internalFieldChanged == null ? DataObject as INotifyPropertyChanged : null;
					_internalFieldChanged += value;
				}

				if (notify != null)
				{
					notify.PropertyChanged += OnPropertyChanged;
				}
			}
			remove
			{
				INotifyPropertyChanged notify;
				lock (this)
				{
					_internalFieldChanged -= value;
					// Unhooks only when this removal left no handler.
					notify = _internalFieldChanged == null ? DataObject as INotifyPropertyChanged : null;
				}

				if (notify != null)
				{
					notify.PropertyChanged -= OnPropertyChanged;
				}
			}
		}

		/// <summary>
		/// Copies the handlers under the lock and invokes them outside it; a null field tells
		/// listeners that any field may have changed.
		/// </summary>
		internal override void FireFieldChanged(IDataField field)
		{
			EventHandler<FieldChangedEventArgs> internalFieldChanged;
			lock (this)
			{
                internalFieldChanged = _internalFieldChanged != null ? (EventHandler<FieldChangedEventArgs>)_internalFieldChanged.Clone() : null;
			}

			if (internalFieldChanged != null)
			{
				internalFieldChanged(this, new FieldChangedEventArgs(this, field));
			}
		}

		private event EventHandler<FieldChangedEventArgs> _internalFieldChanged;

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e == null || String.IsNullOrEmpty(e.PropertyName))
			{
				// update all
				FireFieldChanged(null);
				return;
			}

			// The name is resolved through the base accessor's string indexer.
			IDataField field = this[e.PropertyName];
			if (field != null)
			{
				FireFieldChanged(field);
			}
			else
			{
				FireFieldChanged(new DummyField(this, e.PropertyName));
			}
		}

		#endregion

        /// <summary>
        /// Describes a property name the accessor cannot resolve: it is read-only, has index -1 and
        /// a null value, ignores writes, and its NotifyUpdate raises the event again through the
        /// owner.
        /// </summary>
        internal class DummyField : IDataField
        {
            private readonly DataObjectAccessor _owner;
            private readonly string _id;

            public DummyField(DataObjectAccessor owner, string id)
            {
                _owner = owner;
                _id = id;
            }

            #region IDataField Members

            public string Id
            {
                get { return _id; }
            }

            public int Index
            {
                get { return -1; }
            }

            public string DisplayName
            {
                get { return _id; }
            }

            public string Description
            {
                get { return null; }
            }

            public IFormat Format
            {
                get { return null; }
            }

            public bool Browsable
            {
                get { return false; }
            }

            public bool Bindable
            {
                get { return false; }
            }

            public bool Readonly
            {
                get { return true; }
            }

            public UITypeEditor Editor
            {
                get { return null; }
            }

            public Type FieldType
            {
                get { return typeof(object); }
            }

            public IDataAccessor DataAccessor
            {
                get { return _owner; }
            }

            public bool IsComposite
            {
                get { return false; }
            }

            public bool IsHierarchical
            {
                get { return false; }
            }

            public object Value
            {
                get { return null; }
                set { }
            }

            #endregion

            public void NotifyUpdate()
            {
                _owner.FireFieldChanged(this);
            }
        }
	}
}
