using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
    /// <summary>
    /// Template for generic container class, which contains classes, which implement <see cref="ISortableItem">ISortableItem</see> interface.
    /// It combines elements of SortedEntriesList (custom entries) and OrderedEntriesList (shortcuts...)
    /// </summary>
    /// <typeparam name="TIndex">Type of the index, e.g., int.></typeparam>
    /// <typeparam name="TKey">Type of the name, e.g., string.</typeparam>
    /// <typeparam name="TItem">Class, which implements ISortableItem interface.</typeparam>
    [DebuggerDisplay("{ToString()}")]
    public class SortedItems<TIndex, TKey, TItem> : MessageSender, IEnumerable<TItem> where TItem : ISortableItem<TIndex, TKey>
    {
        #region Internal parameters

        /// <summary>
        /// Items are kept ordered by Index, so Values and the enumerator always go through them in
        /// ascending index order.
        /// </summary>
        private SortedDictionary<TIndex, TItem> m_Container = new SortedDictionary<TIndex, TItem>();

        /// <summary>
        /// Secondary map from Key to Index; it must stay in step with m_Container, and both are
        /// only changed together in Add and Remove.
        /// </summary>
        private Dictionary<TKey, TIndex> m_KeyIndexDic = new Dictionary<TKey, TIndex>();
        #endregion


        #region Protected methods

        /// <summary>
        /// Adds element
        /// </summary>
        /// <param name="item"></param>
        protected virtual void Add(TItem item)
        {
            // A duplicate Index throws here before the key map is touched, so both maps stay
            // consistent.
            m_Container.Add(item.Index, item);
            // A duplicate Key takes the item out of m_Container again before the key map throws,
            // so both maps stay consistent here too.
            if (m_KeyIndexDic.ContainsKey(item.Key))
                m_Container.Remove(item.Index);
            m_KeyIndexDic.Add(item.Key, item.Index);
        }


        /// <summary>
        /// Removes element
        /// </summary>
        /// <param name="item"></param>
        protected void Remove(TItem item)
        {
            // Both removals go by the item's current Index and Key; if these changed after adding,
            // the stored entries are not found.
            m_Container.Remove(item.Index);
            m_KeyIndexDic.Remove(item.Key);
        }
        #endregion


        /// <summary>
        /// Shortcut to ToString() method.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The text is built by concatenation and, as written, ends in " + Items", e.g. "List
            // of X: 3 + Items".
            return "List of " + typeof(TItem).Name + ": " + m_Container.Count.ToString() + " + Items";
        }


        #region Public properties & methods

        /// <summary>
        /// Count of items in the collections
        /// </summary>
        public int Count
        {
            get { return m_Container.Count; }
        }

        /// <summary>
        /// Whether item with this key is present in the collection
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(TKey key)
        {
            return m_KeyIndexDic.ContainsKey(key);
        }

        /// <summary>
        /// Whether item with this index is present in the collection
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool ContainsIndex(TIndex index)
        {
            return m_Container.ContainsKey(index);
        }


        /// <summary>
        /// Returns element with the provided (valid) index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TItem GetItemByIndex(TIndex index)
        {
            TItem item = default(TItem);

            // An unknown index gives default(TItem) instead of throwing.
            if (m_Container.ContainsKey(index))
            {
                item = m_Container[index];
            }

            return item;
        }

        /// <summary>
        /// Returns element with the provided key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TItem GetItemByKey(TKey key)
        {
            TItem item = default(TItem);

            // Two lookups: key to index, then index to item, relying on both maps being in step.
            if (m_KeyIndexDic.ContainsKey(key))
            {
                TIndex index = m_KeyIndexDic[key];
                item = m_Container[index];
            }
            
            return item;
        }


        /// <summary>
        /// Returns the Keys collection - represents all keys (but not indexes) stored in the collection
        /// </summary>
        public Dictionary<TKey, TIndex>.KeyCollection Keys
        {
            get { return m_KeyIndexDic.Keys; }
        }

        /// <summary>
        /// Returns the Indexes collection - represents all indexes stored in the collection
        /// </summary>
        public SortedDictionary<TIndex, TItem>.KeyCollection Indexes
        {
            get { return m_Container.Keys; }
        }


        /// <summary>
        /// Returns the Values collection - represents all elements stored in the collection
        /// </summary>
        public SortedDictionary<TIndex, TItem>.ValueCollection Values
        {
            get { return m_Container.Values; }
        }

        /// <summary>
        /// Indexer
        /// </summary>
        public TItem this[TKey key]
        {
            get { return GetItemByKey(key); }
        }

        #endregion


        #region IEnumerable<T> Members

        /// <summary>
        /// GetEnumerator implementation
        /// </summary>
        /// <returns></returns>
        public IEnumerator<TItem> GetEnumerator()
        {
            // Yields items sorted by Index.
            return m_Container.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// IEnumerable implementation
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Container.Values.GetEnumerator();
        }

        #endregion
    }
}
