/*
 * Fills the grid with 100 sample rows whose second cell holds a random State, selects two separate
 * blocks of rows and focuses one of them. A button then clears the selection, focus and lasso
 * appearance properties so they fall back to their non-local values.
 */
using System;
using System.Windows;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Grid.Demo.Internal;


namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.SemiTransparentSelection
{
    /// <summary>
    /// A demo that shows semi-transparent selection.
    /// </summary>
    [Example("Basics", "Semi-transparent selection",
        "Description_SemiTransparentSelectionDemo")]
    public partial class SemiTransparentSelectionDemo
    {
        #region State enum

        private enum State
        {
            Ok,
            PartialOk,
            Nok
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SemiTransparentSelectionDemo"/> class.
        /// </summary>
        public SemiTransparentSelectionDemo()
        {
            InitializeComponent();

            var random = new Random();

            for (var i = 0; i < 100; i++)
            {
                var state = State.Ok;

                // Next(5) returns 0 to 4, so about one row in five starts as PartialOk.
                if (random.Next(5) == 0)
                    state = State.PartialOk;

                // This check runs second, so Nok overrides PartialOk; overall about 10% of rows
                // are Nok and 18% PartialOk.
                if (random.Next(10) == 0)
                    state = State.Nok;

                // Row 3, for example, gets "Item 3,0", its State, then "Item 3,2" through "Item
                // 3,5".
                grid.Rows.Add(new object[]
                    {
                        "Item " + i + ",0",
                        state,
                        "Item " + i + ",2",
                        "Item " + i + ",3",
                        "Item " + i + ",4",
                        "Item " + i + ",5"
                    });
            }

            // Selects rows 2 to 11, and the next loop rows 14 to 16; rows 12 and 13 stay
            // unselected, so two separate blocks show.
            for (var i = 2; i < 12; i++)
            {
                grid.Rows[i].Selected = true;
            }

            for (var i = 14; i < 17; i++)
            {
                grid.Rows[i].Selected = true;
            }

            // Row 16 is also in the second selected block, so focus and selection drawing overlap
            // on it.
            grid.Rows[16].Focused = true;
        }

        private void OnResetAppearanceButtonClick(object sender, RoutedEventArgs e)
        {
            // ClearValue drops only local values, so each property reverts to its style or default
            // value.
            grid.ClearValue(GridControl.AppearanceSelectionBackgroundProperty);
            grid.ClearValue(GridControl.AppearanceSelectionBorderProperty);
            grid.ClearValue(GridControl.AppearanceSelectionBorderThicknessProperty);

            grid.ClearValue(GridControl.AppearanceFocusBackgroundProperty);
            grid.ClearValue(GridControl.AppearanceFocusBorderProperty);
            grid.ClearValue(GridControl.AppearanceFocusBorderThicknessProperty);

            grid.ClearValue(GridControl.AppearanceLassoBackgroundProperty);
            grid.ClearValue(GridControl.AppearanceLassoBorderProperty);
            grid.ClearValue(GridControl.AppearanceLassoBorderThicknessProperty);
        }
    }
}
