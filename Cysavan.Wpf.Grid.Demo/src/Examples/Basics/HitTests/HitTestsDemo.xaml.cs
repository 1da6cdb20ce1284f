/*
 * Fills a hierarchical grid with five root rows, each expanded and holding four child rows. It
 * also keeps a set of text blocks current while the mouse moves. Those text blocks' bindings are
 * defined outside this code. On each PreviewMouseMove and MouseLeave, every binding is made to
 * re-read its source through UpdateTarget, so the display follows the pointer and is refreshed
 * when the pointer leaves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cysavan.Wpf.Controls;
using Cysavan.Wpf.Grid.Demo.Internal;
using Cysavan.Wpf.Grid.Demo.Examples.Basics.Themes;

namespace Cysavan.Wpf.Grid.Demo.Examples.Basics.HitTests
{
    [Example("Basics", "Hit tests", "Description_HitTestsDemo")]
    public partial class HitTestsDemo
    {
        #region Ctor

        public HitTestsDemo()
        {
            this.InitializeComponent();
            this.PopulateDataObjects();
        }

        #endregion

        #region Methods

        private void PopulateDataObjects()
        {
            var random = new System.Random();
            for (var i = 0; i < 5; i++)
            {
                var dataObject = new RootClass(i, random.NextDouble(), random.Next(1000, 20000),
                    (RootClass.EnumExample) (random.Next()%2 == 0 ? 0 : 1));
                var rowRoot = this.grid.Rows.Add(dataObject);
                // Expanding each root makes its four children visible from the start.
                rowRoot.Expanded = true;

                for (var j = 0; j < 4; j++)
                {
                    // The offset is 10^12 ticks (100,000 seconds, about 27.8 hours) times 0 to
                    // 999, computed in long arithmetic, so dates reach up to about 1156 days
                    // ahead. The last TimeSpan is random.Next() ticks, at most about 214.7
                    // seconds.
                    var child = new ChildClass(i, j, DateTime.Now + new TimeSpan(1000000000000*(random.Next()%1000)),
                        random.Next(5), new TimeSpan(random.Next()));
                    rowRoot.Add(child);
                }
            }
        }

        #endregion

        #region Events

        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Each text block must have a binding on TextProperty, otherwise there is no expression to
        /// update.
        /// </summary>
        private void UpdateBindings()
        {
            this.tbElement.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();

            this.tbRowIndex.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            this.tbRowChildIndex.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            this.tbRowDataObject.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();

            this.tbColumnIndex.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            this.tbColumnId.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            this.tbColumnName.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();

            this.tbCellValue.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            this.tbCellValueType.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            this.tbCellText.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
        }

        /// <summary>
        /// The tunneling preview event lets the display refresh before any element handles the
        /// bubbling MouseMove.
        /// </summary>
        private void UserControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            this.UpdateBindings();
        }

        /// <summary>
        /// Refreshing on leave makes the text blocks show whatever their sources report once the
        /// pointer is outside the control.
        /// </summary>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.UpdateBindings();
        }

        #endregion
    }
}
