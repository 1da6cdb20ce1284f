/*
 * Keeps a thread-safe binding list at a requested size: setting DesiredCount trims items from the
 * end or appends new DataObjects built from a shared Random until Count matches.
 */
using System;
using Cysavan.Wpf.Data;


namespace Cysavan.Wpf.Grid.Demo.Examples.Performance.FilterPerformance
{
    class DataObjectCollection:ThreadSafeBindingList<DataObject>
    {
        private readonly Random _r = new Random();
        private int _desiredCount;
        public int DesiredCount
        {
            get { return _desiredCount; }
            set
            {
                // Negative requests clamp to zero, and an unchanged value returns early without
                // touching the list.
                var desiredCount = Math.Max(0, value);
                if (desiredCount == _desiredCount) return;
                _desiredCount = desiredCount;
                if (_desiredCount < Count)
                {
                    // The difference is taken before the loop because each RemoveAt shrinks Count;
                    // for example, 10 items with a target of 4 removes the last 6.
                    var count = Count - _desiredCount;
                    for (int i = 0; i < count; i++)
                    {
                        RemoveAt(Count - 1);
                    }
                } else if (_desiredCount > Count)
                {
                    var count = _desiredCount - Count;
                    for (int i = 0; i < count; i++)
                    {
                        Add(new DataObject(_r));
                    }
                }

            }
        }   
    }
}
