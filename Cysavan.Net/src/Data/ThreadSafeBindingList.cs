using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Cysavan.Net.Data
{
    /// <summary>
    /// A thread safe binding list implementation.
    /// It implements full locking and notification syncronization mechanism which is easy to use in multi-thread environment.
    /// </summary>
    /// <typeparam name="T">The type of elements in the list.</typeparam>
    [Serializable]
    public class ThreadSafeBindingList<T> : IList<T>, IBindingList, ICancelAddNew, IRaiseItemChangedEvents
    {
        #region Fields
        /// <summary>
        /// Occurs when the list or an item in the list changes.
        /// </summary>
        public event ListChangedEventHandler ListChanged { add { lock (_list) _internalListChanged += value; } remove { lock (_list) _internalListChanged -= value; } }
        private ListChangedEventHandler _internalListChanged;
        private readonly IList<ListChangedEventArgs> _lastEvents = new List<ListChangedEventArgs>();
        private readonly IBindingList _list = new BindingList<T>();
        private bool _canForward = true;
        #endregion
        #region Constructors
        /// <summary>
        /// Creates ThreadSafeBindingList which does not raise item changed events.
        /// </summary>
        public ThreadSafeBindingList() : this(false) { }
        /// <summary>
        /// Creates ThreadSafeBindingList.
        /// </summary>
        /// <param name="enableItemChangedEvents">Whether or not raise item changed events.</param>
        public ThreadSafeBindingList(bool enableItemChangedEvents)
        {
            if (!enableItemChangedEvents)
            {
                try
                {
                    var field = typeof(BindingList<T>).GetField("raiseItemChangedEvents", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (field != null) field.SetValue(_list, false);
                }
                catch { }
            }

            _list.ListChanged += (sender, e) =>
            {
                ListChangedEventArgs _e = null;
                ListChangedEventHandler handler = null;
                lock (_list)
                    if (_canForward)
                    {
                        _e = e;
                        handler = _internalListChanged?.Clone() as ListChangedEventHandler;
                    }
                    else _lastEvents.Add(e);
                if (handler != null && _e != null) handler(this, _e);
            };
        }
        #endregion

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A <see cref="Enumerator"/> that can be used to iterate through the collection.</returns>
        public IEnumerator<T> GetEnumerator() => new Enumerator(this);
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Copies the elements of the ICollection to an Array, starting at a particular Array index. 
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from collection. The Array must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        public void CopyTo(Array array, int index)
        {
            lock (_list)
                _list.CopyTo(array, index);
        }
        /// <summary>
        /// Gets the number of elements contained in the List&lt;T>. 
        /// </summary>
        public int Count { get { lock (_list) return _list.Count; } }
        /// <summary>
        /// Gets an object that can be used to syncronize access to the collection. 
        /// </summary>
        public object SyncRoot => _list;
        /// <summary>
        /// Gets a value indicating whether the collection is synchronized.
        /// </summary>
        public bool IsSynchronized => true;

        /// <summary>
        /// Adds an item to the System.Collections.IList.
        /// </summary>
        /// <param name="value">The System.Object to add to the System.Collections.IList.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        public int Add(object value) { using (new NotificationHelper(this)) return _list.Add(value); }
        /// <summary>
        /// Determines whether the System.Collections.IList contains a specific value.
        /// </summary>
        /// <param name="value">The System.Object to locate in the System.Collections.IList.</param>
        /// <returns>True if the System.Object is found in the System.Collections.IList; otherwise, false.</returns>
        public bool Contains(object value) { lock (_list) return _list.Contains(value); }
        /// <summary>
        /// Removes all items from the System.Collections.IList.
        /// </summary>
        public void Clear() { using (new NotificationHelper(this)) _list.Clear(); }
        /// <summary>
        /// Determines the index of a specific item in the System.Collections.IList.
        /// </summary>
        /// <param name="value">The System.Object to locate in the System.Collections.IList.</param>
        /// <returns>The index of value if found in the list; otherwise, -1.</returns>
        public int IndexOf(object value) { lock (_list) return _list.IndexOf(value); }
        /// <summary>
        /// Inserts an item to the System.Collections.IList at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The System.Object to insert into the System.Collections.IList.</param>
        public void Insert(int index, object value) { using (new NotificationHelper(this)) _list.Insert(index, value); }
        /// <summary>
        /// Removes the first occurrence of a specific object from the System.Collections.IList.
        /// </summary>
        /// <param name="value">The System.Object to remove from the System.Collections.IList.</param>
        public void Remove(object value) { using (new NotificationHelper(this)) _list.Remove(value); }
        /// <summary>
        /// Removes the System.Collections.IList item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index) { using (new NotificationHelper(this)) _list.RemoveAt(index); }
        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <returns>The element at the specified index.</returns>
        object IList.this[int index] { get { lock (_list) return _list[index]; } set { using (new NotificationHelper(this)) _list[index] = value; } }
        /// <summary>
        /// Gets a value indicating whether the System.Collections.IList is read-only.
        /// </summary>
        public bool IsReadOnly { get { lock (_list) return _list.IsReadOnly; } }
        /// <summary>
        /// Gets a value indicating whether the System.Collections.IList has a fixed size.
        /// </summary>
        public bool IsFixedSize { get { lock (_list) return _list.IsFixedSize; } }
        /// <summary>
        /// Adds item to the binding list.
        /// </summary>
        /// <param name="item">The object to be added to the binding list.</param>
        public void Add(T item) { using (new NotificationHelper(this)) ((BindingList<T>)_list).Add(item); }
        /// <summary>
        /// Determines whether an element is in the binding list.
        /// </summary>
        /// <param name="item">The object to locate in the binding list.</param>
        /// <returns>true if item is found in the collection; otherwise, false.</returns>
        public bool Contains(T item) { lock (_list) return ((BindingList<T>)_list).Contains(item); }
        /// <summary>
        /// Copies the entire binding list to a compatible one-dimensional array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from the binding list. The array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (_list)
                ((BindingList<T>)_list).CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// Removes the first occurrence of a specific object from the binding list.
        /// </summary>
        /// <param name="item">The object to remove from the binding list.</param>
        /// <returns>true if item was successfully removed from the binding list; otherwise, false. This method also returns false if item is not found in the original binding list.</returns>
        public bool Remove(T item) { using (new NotificationHelper(this)) return ((BindingList<T>)_list).Remove(item); }
        /// <summary>
        /// Determines the index of a specific item in the binding list.
        /// </summary>
        /// <param name="item">The object to locate in the binding list.</param>
        /// <returns>The index of item if found in the list; otherwise, -1.</returns>
        public int IndexOf(T item) { lock (_list) return ((BindingList<T>)_list).IndexOf(item); }
        /// <summary>
        /// Inserts an item into the binding list at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to insert into the binding list.</param>
        public void Insert(int index, T item) { using (new NotificationHelper(this)) ((BindingList<T>)_list).Insert(index, item); }
        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <returns>The element at the specified index.</returns>
        public T this[int index] { get { lock (_list) return ((BindingList<T>)_list)[index]; } set { using (new NotificationHelper(this)) ((BindingList<T>)_list)[index] = value; } }

        /// <summary>
        /// Adds a new item to the end of the collection.
        /// </summary>
        /// <returns>The System.Object that represents the added item.</returns>
        public object AddNew() { using (new NotificationHelper(this)) return _list.AddNew(); }
        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="property">Don't care.</param>
        public void AddIndex(PropertyDescriptor property) { using (new NotificationHelper(this)) _list.AddIndex(property); }
        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="property">Don't care.</param>
        /// <param name="direction">Don't care.</param>
        public void ApplySort(PropertyDescriptor property, ListSortDirection direction) { using (new NotificationHelper(this)) _list.ApplySort(property, direction); }
        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="property">Don't care.</param>
        /// <param name="key">Don't care.</param>
        /// <returns>Don't care.</returns>
        public int Find(PropertyDescriptor property, object key) { lock (_list) return _list.Find(property, key); }
        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="property">Don't care.</param>
        public void RemoveIndex(PropertyDescriptor property) { using (new NotificationHelper(this)) _list.RemoveIndex(property); }
        /// <summary>
        /// Not supported.
        /// </summary>
        public void RemoveSort() { using (new NotificationHelper(this)) _list.RemoveSort(); }
        /// <summary>
        /// Gets or sets a value indicating whether new items can be added to the list using AddNew method.
        /// </summary>
        public bool AllowNew { get { lock (_list) return _list.AllowNew; } set { using (new NotificationHelper(this)) ((BindingList<T>)_list).AllowNew = value; } }
        /// <summary>
        /// Gets or sets a value indicating whether items can be edited.
        /// </summary>
        public bool AllowEdit { get { lock (_list) return _list.AllowEdit; } set { using (new NotificationHelper(this)) ((BindingList<T>)_list).AllowEdit = value; } }
        /// <summary>
        /// Gets or sets a value indicating whether items can be removed using the Remove or RemoveAt method.
        /// </summary>
        public bool AllowRemove { get { lock (_list) return _list.AllowRemove; } set { using (new NotificationHelper(this)) ((BindingList<T>)_list).AllowRemove = value; } }
        /// <summary>
        /// Gets a value indicating whether the list supports notifications.
        /// </summary>
        public bool SupportsChangeNotification { get { lock (_list) return _list.SupportsChangeNotification; } }
        /// <summary>
        /// Gets a value indicating whether the list supports searching using the Find method.
        /// </summary>
        public bool SupportsSearching { get { lock (_list) return _list.SupportsSearching; } }
        /// <summary>
        /// Gets whether or not the list supports sorting.
        /// </summary>
        public bool SupportsSorting { get { lock (_list) return _list.SupportsSorting; } }
        /// <summary>
        /// Gets a value indicating whether the list is sorted.
        /// </summary>
        public bool IsSorted { get { lock (_list) return _list.IsSorted; } }
        /// <summary>
        /// Not supported.
        /// </summary>
        public PropertyDescriptor SortProperty { get { lock (_list) return _list.SortProperty; } }
        /// <summary>
        /// Not supported.
        /// </summary>
        public ListSortDirection SortDirection { get { lock (_list) return _list.SortDirection; } }

        /// <summary>
        /// Cancels the current add-new transaction.
        /// </summary>
        /// <param name="itemIndex">The System.Int32 index of the item that was being added.</param>
        public void CancelNew(int itemIndex)
        {
            using (new NotificationHelper(this))
                ((BindingList<T>)_list).CancelNew(itemIndex);
        }
        /// <summary>
        /// Commits the current add-new transaction.
        /// </summary>
        /// <param name="itemIndex">The index of the item that was being added.</param>
        public void EndNew(int itemIndex)
        {
            using (new NotificationHelper(this))
                ((BindingList<T>)_list).EndNew(itemIndex);
        }

        bool IRaiseItemChangedEvents.RaisesItemChangedEvents => ((IRaiseItemChangedEvents)_list).RaisesItemChangedEvents;

        private class Enumerator : IEnumerator<T>
        {
            private readonly IEnumerator<T> _enumerator;
            private readonly ThreadSafeBindingList<T> _owner;

            public Enumerator(ThreadSafeBindingList<T> owner)
            {
                _owner = owner;
                lock (owner._list) _enumerator = new List<T>((BindingList<T>)owner._list).GetEnumerator();
            }

            public void Dispose() { lock (_owner._list) _enumerator.Dispose(); }
            public bool MoveNext() { lock (_owner._list) return _enumerator.MoveNext(); }
            public void Reset() { lock (_owner._list) _enumerator.Reset(); }
            public T Current { get { lock (_owner._list) return _enumerator.Current; } }
            object IEnumerator.Current => Current;
        }

        private sealed class NotificationHelper : IDisposable
        {
            private readonly ThreadSafeBindingList<T> _owner;

            public NotificationHelper(ThreadSafeBindingList<T> owner)
            {
                _owner = owner;
                Monitor.Enter(_owner._list);
                _owner._canForward = false;
            }

            public void Dispose()
            {
                ListChangedEventArgs sendOne = null;
                List<ListChangedEventArgs> lastEvents = null;
                ListChangedEventHandler handler = _owner._lastEvents.Count > 0 ? _owner._internalListChanged?.Clone() as ListChangedEventHandler : null;
                if (handler != null)
                {
                    sendOne = _owner._lastEvents.Count == 1 ? _owner._lastEvents[0] : null;
                    lastEvents = _owner._lastEvents.Count > 1 ? new List<ListChangedEventArgs>(_owner._lastEvents) : null;
                }
                _owner._lastEvents.Clear();
                _owner._canForward = true;
                Monitor.Exit(_owner._list);
                if (handler != null)
                {
                    if (sendOne != null) handler(_owner, sendOne);
                    else if (lastEvents != null) foreach (var e in lastEvents) handler(_owner, e);
                }
            }
        }
    }
}
