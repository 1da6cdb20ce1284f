using System;
using System.ComponentModel;

namespace Cysavan.Wpf.Controls
{
    /// <summary>
    /// Defines a set of settings for <see cref="GridControl"/>
    /// that manage some features of Data Binding.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public sealed class GridControlDataBindingSettings : INotifyPropertyChanged, ICloneable
    {
        #region Nested members

        /// <summary>
        /// The shared args objects are sent with every change of the matching property, so raising
        /// a notification never allocates.
        /// </summary>
        internal static readonly PropertyChangedEventArgs AllowEditEventArgs = new PropertyChangedEventArgs(nameof(AllowEdit));
        internal static readonly PropertyChangedEventArgs AllowNewEventArgs = new PropertyChangedEventArgs(nameof(AllowNew));
        internal static readonly PropertyChangedEventArgs AllowRemoveEventArgs = new PropertyChangedEventArgs(nameof(AllowRemove));
        internal static readonly PropertyChangedEventArgs DeclarativeHierarchyEventArgs = new PropertyChangedEventArgs(nameof(DeclarativeHierarchy));
        
        /// <summary>
        /// These are readonly statics rather than constants. The field initializers below read
        /// them, so the defaults are kept in one place.
        /// </summary>
        internal static readonly bool DefaultAllowEdit = true;
        internal static readonly bool DefaultAllowNew = false;
        internal static readonly bool DefaultAllowRemove = false;
        internal static readonly bool DefaultDeclarativeHierarchy = true;

        #endregion
        #region Public properties

        /// <summary>
        /// Gets or sets a value indicating whether editing is allowed.
        /// Mirrors <see cref="IBindingList.AllowEdit"/>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if edit is allowed; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                // Assigning the value the property already has does nothing and raises no
                // notification.
                if (_allowEdit != value)
                {
                    // set value then fire notification
                    _allowEdit = value;
                    
                    FireNotifyPropertyChanged(AllowEditEventArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether new items can be added to the list using <see cref="IBindingList.AddNew"/>.
        /// Mirrors <see cref="IBindingList.AllowNew"/>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if you can add new items to the list with System.ComponentModel.IBindingList.AddNew; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public bool AllowNew
        {
            get { return _allowNew; }
            set
            {
                if (_allowNew != value)
                {
                    _allowNew = value;

                    FireNotifyPropertyChanged(AllowNewEventArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether items can be removed from the list.
        /// Mirrors <see cref="IBindingList.AllowRemove"/>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if you can remove items from the list; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public bool AllowRemove
        {
            get { return _allowRemove; }
            set
            {
                if (_allowRemove != value)
                {
                    _allowRemove = value;

                    FireNotifyPropertyChanged(AllowRemoveEventArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use parent-child relationships to create hierarchy.
        /// If you want to use relationships setup in data source use this value to <c>false</c>, since then
        /// WPF grid will take care of hierarchy on its own.
        /// </summary>
        /// <value>
        ///   <c>true</c> if hierarchy is created internally; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        public bool DeclarativeHierarchy
        {
            get { return _declarativeHierarchy; }
            set
            {
                if (_declarativeHierarchy != value)
                {
                    _declarativeHierarchy = value;

                    FireNotifyPropertyChanged(DeclarativeHierarchyEventArgs);
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged

        private void FireNotifyPropertyChanged(PropertyChangedEventArgs e)
        {
            // The event field is read twice. If the last handler unsubscribes on another thread
            // between the check and the call, this can throw.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, e);
        }
        
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region ICloneable

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A copy of these settings.</returns>
        public object Clone()
        {
            // Every field must be copied here. A new setting left out would come back at its
            // default in the clone.
            var clone = new GridControlDataBindingSettings();
            // Fields are assigned directly, so the copy raises no change notifications while it is
            // built.
            clone._allowEdit = _allowEdit;
            clone._allowNew = _allowNew;
            clone._allowRemove = _allowRemove;
            clone._declarativeHierarchy = _declarativeHierarchy;
            return clone;
        }

        #endregion

        #region Fields

        /// <summary>
        /// These defaults must agree with the DefaultValue attributes, so the designer knows which
        /// values to serialize.
        /// </summary>
        private bool _allowEdit = DefaultAllowEdit;
        private bool _allowNew = DefaultAllowNew;
        private bool _allowRemove = DefaultAllowRemove;
        private bool _declarativeHierarchy = DefaultDeclarativeHierarchy;

        #endregion
    }
}
