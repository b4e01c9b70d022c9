using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace AppLib
{
    /// <summary>
    /// A live query: each enumeration runs the query again, and a change of any collection it
    /// depends on is reported as a reset, so a bound list shows the query's new result.
    /// </summary>
    public class ObservableEnumerable<T> : IEnumerable<T>, INotifyCollectionChanged
    {
        private readonly IEnumerable<T> _query;

        public ObservableEnumerable(IEnumerable<T> query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }
            _query = query;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public void AddDependency(INotifyCollectionChanged dependency)
        {
            dependency.CollectionChanged += (s, e) =>
            {
                var handler = CollectionChanged;
                if (handler != null)
                {
                    handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            };
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _query.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Keeps a value aggregated from a live query: the aggregate is computed and handed to the
    /// action at once and again on every change of the query.
    /// </summary>
    public class AutoAggregation<T>
    {
        private readonly ObservableEnumerable<T> _source;
        private readonly Func<IEnumerable<T>, T> _aggregate;
        private readonly Action<T> _action;

        public AutoAggregation(ObservableEnumerable<T> source, Func<IEnumerable<T>, T> aggregate, Action<T> action)
        {
            _source = source;
            _aggregate = aggregate;
            _action = action;
            _source.CollectionChanged += (s, e) => Update();
            Update();
        }

        private void Update()
        {
            _action(_aggregate(_source));
        }
    }
}
