/*
 * A design-time WPF control that shows behaviour settings for a grid. Assigning a ModelItem to
 * Model builds five accessor objects around that same item and publishes each one through its own
 * dependency property. The XAML side can then bind to each group of settings separately. The class
 * has no other state, so all of its data flows from Model into the five accessors.
 * DesignTimeVisible(false) keeps the control out of designer toolboxes.
 */
using Microsoft.Windows.Design.Model;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Cysavan.Wpf.Design.Controls.GridControl.Designer
{
    /// <summary>
    /// Interaction logic for DesignBehaviourControl.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class DesignBehaviourControl : UserControl
    {
        #region Model

        /// <summary>
        /// The default of null means the accessor properties keep their initial values until the
        /// first non-null assignment raises OnModelChanged.
        /// </summary>
        public static readonly DependencyProperty ModelProperty =
           DependencyProperty.Register("Model", typeof(object), typeof(DesignBehaviourControl),
           new PropertyMetadata(null,new PropertyChangedCallback(OnModelChanged)));
        public object Model
        {
            get { return GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }
        /// <summary>
        /// All five accessors are rebuilt on every change, so bindings receive new objects rather
        /// than updated old ones. The old accessors are dropped and keep pointing at the previous
        /// item.
        /// </summary>
        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DesignBehaviourControl control = (DesignBehaviourControl)d;
            // Model is typed as object but must hold a ModelItem or null: any other value makes
            // this cast throw. A null value still creates accessors, each given null.
            ModelItem grid = (ModelItem)e.NewValue;
            // Every accessor gets the same grid item, so edits through one group and edits through
            // another touch the same underlying model.
            control.Navigation       = new NavigationAccessor(grid);
            control.SelectionSettings = new SelectionSettingsAccessor(grid);
            control.FocusSettings     = new FocusSettingsAccessor(grid);
            control.DataSettings      = new DataSettingsAccessor(grid);
            control.DragAndDropSettings = new DragAndDropSettingsAccessor(grid);
        }
        #endregion
        public DesignBehaviourControl()
        {
            // The generated XAML is loaded here, before any Model value can arrive through a
            // binding or a setter.
            InitializeComponent();
        }

        #region Navigation

        /// <summary>
        /// Each of the five accessor properties is registered as a dependency property, so
        /// replacing its value in OnModelChanged raises WPF change notification for bindings. With
        /// empty metadata the default value is null and there is no callback.
        /// </summary>
        internal static readonly DependencyProperty NavigationProperty =
            DependencyProperty.Register("Navigation", typeof(NavigationAccessor),
            typeof(DesignBehaviourControl),
            new PropertyMetadata());
        internal NavigationAccessor Navigation
        {
            get
            {
                return (NavigationAccessor)GetValue(NavigationProperty);
            }
            set
            {
                SetValue(NavigationProperty, value);
            }
        }
        #endregion

        #region SelectionSettings

        internal static readonly DependencyProperty SelectionSettingsProperty =
            DependencyProperty.Register("SelectionSettings", typeof(SelectionSettingsAccessor),
            typeof(DesignBehaviourControl),
            new PropertyMetadata());
        internal SelectionSettingsAccessor SelectionSettings
        {
            get
            {
                return (SelectionSettingsAccessor)GetValue(SelectionSettingsProperty);
            }
            set
            {
                SetValue(SelectionSettingsProperty, value);
            }
        }
        #endregion

        #region FocusSettings

        internal static readonly DependencyProperty FocusSettingsProperty =
            DependencyProperty.Register("FocusSettings", typeof(FocusSettingsAccessor),
            typeof(DesignBehaviourControl),
            new PropertyMetadata());
        internal FocusSettingsAccessor FocusSettings
        {
            get
            {
                return (FocusSettingsAccessor)GetValue(FocusSettingsProperty);
            }
            set
            {
                SetValue(FocusSettingsProperty, value);
            }
        }
        #endregion

        #region DataSettings

        internal static readonly DependencyProperty DataSettingsProperty =
            DependencyProperty.Register("DataSettings", typeof(DataSettingsAccessor),
            typeof(DesignBehaviourControl),
            new PropertyMetadata());
        internal DataSettingsAccessor DataSettings
        {
            get
            {
                return (DataSettingsAccessor)GetValue(DataSettingsProperty);
            }
            set
            {
                SetValue(DataSettingsProperty, value);
            }
        }
        #endregion

        #region DragAndDropSettings

        internal static readonly DependencyProperty DragAndDropSettingsProperty =
            DependencyProperty.Register("DragAndDropSettings", typeof(DragAndDropSettingsAccessor),
            typeof(DesignBehaviourControl),
            new PropertyMetadata());
        internal DragAndDropSettingsAccessor DragAndDropSettings
        {
            get
            {
                return (DragAndDropSettingsAccessor)GetValue(DragAndDropSettingsProperty);
            }
            set
            {
                SetValue(DragAndDropSettingsProperty, value);
            }
        }
        #endregion
    }
}
