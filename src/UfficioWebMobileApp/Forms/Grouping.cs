/*
 * Two observable collections that carry a key alongside their items, so grouped lists can be bound
 * with a heading per group.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace UfficioWebMobileApp.Forms
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            foreach(var item in items)
            {
                // Adding through the protected Items list skips ObservableCollection's change
                // events. That causes no issue here because the collection is still being built.
                this.Items.Add(item);
            }
        }
    }

    public class ObservableGroupCollection<S, T> : ObservableCollection<T>
    {
        private readonly S _key;
        /// <summary>
        /// The base constructor copies the group's items into the collection before the key is
        /// kept.
        /// </summary>
        public ObservableGroupCollection(IGrouping<S, T> group) : base(group) { _key = group.Key; }
        public S Key { get { return _key; } }
    }
}
