/*
 * Feeds a grid from an observable collection of root objects, each holding a list of children.
 * Button handlers add or remove roots and children at random. The handlers share _collection,
 * _random and _index. When the grid reports an added row, it scrolls that row into view and blinks
 * each of its cells.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cysavan.Wpf.Grid.Demo.Internal;

namespace Cysavan.Wpf.Grid.Demo.Examples.WhyUs.ObservableCollectionsInRows
{
    [Example("Why us?", "Observable collections in rows", "Description_WhyUsObservableCollectionsInRows")]
    public partial class ObservableCollectionsInRowsDemo
    {
        /// <summary>
        /// Typed as IList but backed by an ObservableCollection, so the grid bound to it through
        /// ItemsSource sees the handlers' adds and removes.
        /// </summary>
        private readonly System.Collections.Generic.IList<RootClass> _collection =
            new System.Collections.ObjectModel.ObservableCollection<RootClass>();
        private readonly Random _random = new Random();
        /// <summary>
        /// Next root id. The constructor uses 0 to 3, so the first added root gets 4.
        /// </summary>
        private int _index;
        public ObservableCollectionsInRowsDemo()
        {
            InitializeComponent();
            for (int i = 0; i < 4; i++)
            {
                var root = new RootClass(_index++, _random.NextDouble(), _random.Next(1000, 20000),
                                         _random.Next() % 2 == 0 ? RootClass.EnumExample.Internal : RootClass.EnumExample.External);
                // The bound is redrawn at each check, each draw being 3 to 5. The loop always
                // passes j = 0 to 2 and stops when j reaches a draw, so each root gets 3 to 5
                // children.
                for (int j = 0; j < _random.Next(3, 6); j++)
                {
                    // Adds 0 to 999 steps of 1e12 ticks (about 1.16 days each) to now. The last
                    // argument is a span of up to about 214 seconds.
                    var child = new ChildClass(i, j, DateTime.Now + new TimeSpan(1000000000000L*(_random.Next()%1000)),
                                               _random.Next(5), new TimeSpan(_random.Next()));
                    root.SomeChildren.Add(child);
                }
                _collection.Add(root);
            }
            grid.ItemsSource = _collection;
            // Vertical gradient: transparent at both edges and red to orange inside, with alpha 60
            // to 100. It is built once and shared by every blink.
            var brush = new LinearGradientBrush();
            brush.StartPoint = new Point(0, 0);
            brush.EndPoint = new Point(0, 1);
            brush.GradientStops.Add(new GradientStop(Colors.Transparent, 0.0));
            brush.GradientStops.Add(new GradientStop(Color.FromArgb(60, 255, 0, 0), 0.1));
            brush.GradientStops.Add(new GradientStop(Color.FromArgb(100, 255, 155, 0), 0.5));
            brush.GradientStops.Add(new GradientStop(Color.FromArgb(60, 255, 0, 0), 0.9));
            brush.GradientStops.Add(new GradientStop(Colors.Transparent, 1.0));
            // Each cell in every column of the new row blinks for one second with the shared
            // brush.
            grid.RowAdded += delegate(object sender, Controls.GridControlRowEventArgs e)
                                 {
                                     e.Row.EnsureVisible();
                                     foreach (var col in e.Row.Header.Columns)
                                     {
                                         e.Row[col.Id].Blink(TimeSpan.FromSeconds(1), brush);
                                     }
                                 };
        }            
        private void OnAddRoot(object sender, RoutedEventArgs e)
        {
            var root = new RootClass(_index++, _random.NextDouble(), _random.Next(1000, 20000),
                                     _random.Next()%2 == 0 ? RootClass.EnumExample.Internal : RootClass.EnumExample.External);
            _collection.Add(root);
        }
        private void OnRemoveRoot(object sender, RoutedEventArgs e)
        {
            if (_collection.Count > 0)
            {
                // The guard skips an empty collection, where RemoveAt would throw.
                _collection.RemoveAt(_random.Next(_collection.Count));
            }
        }
        private void OnAddChild(object sender, RoutedEventArgs e)
        {
            if (_collection.Count > 0)
            {
                var root = _collection[_random.Next(_collection.Count)];
                // The child takes the root's Id and its current child count, so a root with 4
                // children gets child 4.
                var child = new ChildClass(root.Id, root.SomeChildren.Count, DateTime.Now + new TimeSpan(1000000000000L*(_random.Next()%1000)), _random.Next(5),
                                           new TimeSpan(_random.Next()));
                root.SomeChildren.Add(child);
            }
        }
        private void OnRemoveChild(object sender, RoutedEventArgs e)
        {
            if (_collection.Count > 0)
            {
                var root = _collection[_random.Next(_collection.Count)];
                // If the chosen root has no children, falls back to the first root in grid node
                // order that has any. If none has children, nothing is removed.
                if (root.SomeChildren.Count == 0)
                {
                    root = null;
                    foreach (var rowRoot in grid.Nodes)
                    {
                        // Assumes every top-level node's DataObject is a RootClass.
                        var r = (RootClass) rowRoot.DataObject;
                        if (r.SomeChildren.Count > 0)
                        {
                            root = r;
                            break;
                        }
                    }
                }
                if (root != null && root.SomeChildren.Count > 0)
                {
                    root.SomeChildren.RemoveAt(_random.Next(root.SomeChildren.Count));
                }
            }
        }
    }
}
