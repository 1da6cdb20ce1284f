using System;
using Cysavan.Wpf.Data;

namespace Cysavan.Wpf.Grid.Demo.Examples.Performance.RealTimeSorting
{
    /// <summary>
    /// Data object collection whose size is driven by DesiredCount; it grows or shrinks only at
    /// the tail.
    /// </summary>
    internal class DataObjectCollection : ThreadSafeBindingList<DataObject>
    {
        private readonly Random _r = new Random();
        private int _desiredCount;

        /// <summary>
        /// Gets or sets desired count of data objects; negative values clamp to 0.
        /// </summary>
        public int DesiredCount
        {
            get { return _desiredCount; }
            set
            {
                var val = Math.Max(0, value);
                if (val != _desiredCount)
                {
                    _desiredCount = val;
                    if (_desiredCount < Count)
                    {
                        var delta = Count - _desiredCount;
                        for (int i = 0; i < delta; i++)
                        {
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
    }
}
