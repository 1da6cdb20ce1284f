/*
 * Design-time adorner provider for a selected grid control. On activation it builds a panel
 * holding a GridControlAdorner once, sizes and places it along the control's bottom edge, and
 * records the selected model item. The adorner calls ShowGridDesigner, which lazily creates a
 * GridControlDesignerWindow bound to that item and shows it modally. The window's Closed event
 * clears the cached window, so the next request builds a new one. Deactivate unhooks the model
 * item's PropertyChanged handler and closes any open designer.
 */
using System.Windows;
using System.ComponentModel;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.Policies;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Design.Controls.GridControl.Designer;

namespace Cysavan.Wpf.Design.Controls.GridControl.Adorner
{
	#region GridControlAdornerProvider class

	/// <summary>
	/// Places an adorner on the selected grid control. The adorner opens the grid designer window.
	/// </summary>
	[UsesItemPolicy(typeof(GridControlSelectionPolicy))]
	class GridControlAdornerProvider : PrimarySelectionAdornerProvider
	{
		#region Private Data Members

		ModelItem _adornedModelItem;

		AdornerPanel _adornerPanel;

		GridControlAdorner _adorner;

		GridControlDesignerWindow _gridDesigner;

		#endregion // Private Data Members

		#region Overrides

		/// <summary>
		/// The adorner is shown only for the selection tool.
		/// </summary>
		/// <param name="tool"></param>
		/// <returns></returns>
		public override bool IsToolSupported(Tool tool)
		{
			// Returning false for other tools keeps the adorner hidden while those tools are
			// active.
			if (tool is SelectionTool)
				return true;

			return false;
		}

		/// <summary>
		/// We need to construct the adorner here and keep a reference to the model item.
		/// </summary>
		/// <param name="item"></param>
		protected override void Activate(ModelItem item)
		{
            // The panel and adorner are built only on the first activation; later activations
            // reuse them and only replace the recorded model item.
            if (_adornerPanel == null)
			{
				_adornerPanel = new AdornerPanel();
				_adorner = new GridControlAdorner();
                _adorner.AdornerProvider = this;

				_adornerPanel.Children.Add(_adorner);
				Adorners.Add(_adornerPanel);

				AdornerPanel.SetHorizontalStretch(_adorner, AdornerStretch.Stretch);
				AdornerPanel.SetVerticalStretch(_adorner, AdornerStretch.Stretch);


				AdornerPlacementCollection placements = new AdornerPlacementCollection();
                // Width equals Control.Width.
                placements.SizeRelativeToContentWidth(1.0, 0);
                // Height equals the adorner's desired height.
                placements.SizeRelativeToAdornerDesiredHeight(1.0, 1);
                // Placement at the bottom of the content.
                placements.PositionRelativeToAdornerHeight(-1.0, 0);
                // Worked example: with content height 100 and adorner height 20 the two offsets
                // give -20 + 100 = 80, so the adorner's bottom edge meets the control's bottom
                // edge, inside it.
                placements.PositionRelativeToContentHeight(1.0, 0);

                AdornerPanel.SetPlacements(_adorner, placements);
            }

			
            _adornedModelItem = item;
            // Deactivate removes this handler from the same stored item.
            _adornedModelItem.PropertyChanged += _adornedModelItem_PropertyChanged;

			UpdateRatingValue(_adornedModelItem);

			base.Activate(item);
		}

        public void ShowGridDesigner()
        {
            // The window is kept only while it is open; its Closed handler clears this field.
            if (_gridDesigner == null)
            {
                _gridDesigner = new GridControlDesignerWindow();
                _gridDesigner.Closed += OnGridDesignerDeactivated;

                _gridDesigner.Model = _adornedModelItem;
            }
            // ShowDialog is modal and returns only after the window has closed.
            _gridDesigner.ShowDialog();
		}

        public void HideGridDesigner()
        {
            if (_gridDesigner != null)
            {
                
                // Closing raises Closed, whose handler unhooks itself and sets _gridDesigner to
                // null.
                _gridDesigner.Close();
            }
		}

        private void OnGridDesignerDeactivated(object sender, System.EventArgs e)
        {
            _gridDesigner.Closed -= OnGridDesignerDeactivated;
            // Clearing the reference makes the next ShowGridDesigner build a fresh window, since a
            // closed WPF window cannot be shown again.
            _gridDesigner = null;
		}

		/// <summary>
		/// Cleanup
		/// </summary>
		protected override void Deactivate()
		{
            // The check covers a Deactivate that runs before any item has been recorded.
            if (_adornedModelItem != null)
            {
                _adornedModelItem.PropertyChanged -= _adornedModelItem_PropertyChanged;
            }

            HideGridDesigner();
            

			base.Deactivate();
		}

		#endregion // Overrides

		#region Private Methods

		void UpdateRatingValue(ModelItem item)
		{
		}

		#endregion // Private Methods

		#region Event Handlers

		void _adornedModelItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		#endregion // Event Handlers
	}

	#endregion // GridControlAdornerProvider class

}
