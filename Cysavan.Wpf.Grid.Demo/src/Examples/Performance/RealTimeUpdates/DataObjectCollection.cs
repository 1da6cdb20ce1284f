/*
 * Keeps a bindable list of DataObject items sized to DesiredCount. Setting the property trims
 * items from the end, or appends new items built from one shared Random, until Count equals the
 * new value.
 */
using System;
using System.ComponentModel;
using Cysavan.Wpf.Data;
using Cysavan.Wpf.Grid.Demo.ExamplesHelper;
 
namespace Cysavan.Wpf.Grid.Demo.Examples.Performance.RealTimeUpdates
{
    /// <summary>
    /// Data object collection
    /// </summary>
    internal class DataObjectCollection : ThreadSafeBindingList<DataObject>
    {
        private readonly Random _r = new Random();
 
        #region Properties
 
        /// <summary>
        /// Gets or sets desired count of data objects
        /// </summary>
        public int DesiredCount
        {
            get { return _desiredCount; }
            set
            {
                // Negative values clamp to 0. A value equal to the stored count returns without
                // touching the list, even if items were added or removed directly since it was
                // stored.
                var val = Math.Max(0, value);
                if (val != _desiredCount)
                {
                    _desiredCount = val;
                    if (_desiredCount < Count)
                    {
                        var delta = Count - _desiredCount;
                        for (int i = 0; i < delta; i++)
                        {
                            // Removing from the end keeps earlier items at their positions.
                            RemoveAt(Count - 1);
                        }
                    }
                    else if (_desiredCount > Count)
                    {
                        var delta = _desiredCount - Count;
                        for (int i = 0; i < delta; i++)
                        {
                            Add(new DataObject(_r));
                        }
                    }
                }
            }
        }
 
        private int _desiredCount;
        #endregion
    }
}
