using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace CentralViewModelLib
{
    /// <summary>
    /// An observable collection that can take many items with one notification: items added
    /// through the scope of DelayNotifications raise a single Reset when the scope is disposed.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        public ObservableCollectionEx() { }

        public ObservableCollectionEx(IEnumerable<T> items) : base(items) { }

        public DelayedNotifications DelayNotifications()
        {
            return new DelayedNotifications(this);
        }

        public class DelayedNotifications : IDisposable
        {
            private readonly ObservableCollectionEx<T> _collection;

            internal DelayedNotifications(ObservableCollectionEx<T> collection)
            {
                _collection = collection;
            }

            /// <summary>
            /// Adds the item without a notification.
            /// </summary>
            public void Add(T item)
            {
                _collection.Items.Add(item);
            }

            public void Dispose()
            {
                _collection.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                _collection.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                _collection.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
