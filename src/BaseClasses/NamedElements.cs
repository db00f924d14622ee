using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Siemens.Automation.Setup.SIALib.BaseClasses
{

    /// <summary>
    /// "Generic" collection, which contains classes, which implement <see cref="INamedElement">INamedElement</see> interface. The idea is to use an instance of this class as a template, 
    /// and inherit from it, to make specific collection. The purpose - to avoid repeated implementation of Get/Add methods...
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [DebuggerDisplay("{ToString()}")]
    public class NamedElements<T> : MessageSender, IEnumerable<T> where T : INamedElement
    {
        #region Internal parameters

        // Generic dictionary
        private Dictionary<string, T> _container = new Dictionary<string, T>();

        /// <summary>
        /// Specifies the name of the elements in container.
        /// </summary>
        private string _elementName = null;

        /// <summary>
        /// Whether additional debug messages are written
        /// </summary>
        protected bool p_ExtendedDebugInfo = false;

        #endregion


        /// <summary>
        /// Shortcut to ToString() method.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Only the runtime type name and count are shown, so two collections of the same type
            // with equal counts print alike in the debugger.
            return string.Format("{0}; Count={1}", GetType().Name, _container.Count);
        }


        /// <summary>
        /// Creates the container. The name of the elements is taken from the element type
        /// </summary>
        public NamedElements()
        {
            // The element name is the simple type name of T and prefixes log and error texts, e.g.
            // "TreeElement already exists!".
            _elementName = typeof(T).Name;
        }


        #region Common methods

        /// <summary>
        /// Returns element by its key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual T Get(string key)
        {
            // Set return value to default - for the case, when element is not found
            T result = default(T);

            // Every SetContext here is paired with RestoreContext below; an exception thrown by
            // the lookup would skip the restore.
            SetContext("Get()");

            // A missing key is not an error: the caller gets default(T), which is null for
            // reference elements, plus a debug log line.
            if (_container.ContainsKey(key))
                result = _container[key];
            else
                RaiseLogMessage(LogMessageSeverity.Debug, "Key doesn't exist in the list: " + key, _elementName);

            RestoreContext();

            return result;
        }



        /// <summary>
        /// Add element to the collection. The name is used as the key.
        /// </summary>
        /// <param name="value">Element to be added</param>
        /// <param name="key">Key for collection</param>
        /// <param name="behavior">Selects how to handle the case with element with the same key already existing in the list</param>
        public virtual void Add(T value, string key, DuplicateBehavior behavior)
        {
            // Each path restores the context set here, the ThrowError path before it throws.
            SetContext("Add()");

            if (!_container.ContainsKey(key))
            {
                // New element. No duplication
                _container.Add(key, value);

                // Per-element logging is only done when a subclass switches on
                // p_ExtendedDebugInfo, to keep large fills quiet.
                if (p_ExtendedDebugInfo)
                    RaiseLogMessage(LogMessageSeverity.Debug2, "Added: " + value.ToString(), _elementName);
            }
            else
            {
                switch (behavior)
                {
                    case DuplicateBehavior.Overwrite:
                        // Remove then Add replaces the stored value under the same key; the count
                        // is unchanged. The old value is kept for the log.
                        T old = _container[key];
                        _container.Remove(key);
                        _container.Add(key, value);

                        if (p_ExtendedDebugInfo)
                        {
                            RaiseLogMessage(LogMessageSeverity.Debug,
                              "Overwritten. In the list: " + old.ToString() + " New one: " + value.ToString(), _elementName);
                        }

                        break;

                    case DuplicateBehavior.Preserve:
                        // The element already stored is kept and the new one is dropped, so
                        // ElementAdded does not fire.
                        if (p_ExtendedDebugInfo)
                        {
                            RaiseLogMessage(LogMessageSeverity.Debug,
                              "New element ignored. In the list: " + _container[key].ToString() + " New one: " + value.ToString(), _elementName);
                        }

                        RestoreContext();
                        return;

                    case DuplicateBehavior.ThrowError:
                        // The collection stays unchanged and no ElementAdded event is raised when
                        // this throws.
                        RestoreContext();
                        throw new SiaException(_elementName + " already exists! In the list: " + _container[key].ToString()
                                                            + " New one: " + value.ToString());
                }
            }

            // Fires for new and overwritten elements alike; handlers cannot tell which case
            // happened. A preserved duplicate returned above and fires nothing.
            OnElementAdded(key, value);

            RestoreContext();
        }

        /// <summary>
        /// Add element to the collection. The name is used as the key. Adding element with the same name causes exception
        /// </summary>
        /// <param name="value">Element to be added</param>
        public virtual void Add(T value)
        {
            // The key comes from value.Name, so a null element fails here before any duplicate
            // check.
            Add(value, value.Name, DuplicateBehavior.ThrowError);
        }

        /// <summary>
        /// Add element to the collection. The name is used as the key. Adding element with the same name causes exception
        /// </summary>
        /// <param name="value">Element to be added</param>
        /// <param name="behavior">Behavior in case of existing element with the same key</param>
        public virtual void Add(T value, DuplicateBehavior behavior)
        {
            Add(value, value.Name, behavior);
        }

        /// <summary>
        /// Add element to the collection. Adding element with the same name causes exception
        /// </summary>
        /// <param name="value">Element to be added</param>
        /// <param name="key">Key to be used for element - the name is replaced by this key</param>
        public virtual void Add(T value, string key)
        {
            // The explicit key may differ from value.Name, and then Remove(T) and Contains(T),
            // which look up by Name, will not find the element.
            Add(value, key, DuplicateBehavior.ThrowError);
        }


        /// <summary>
        /// Removes element from the collection. The name is used as the key.
        /// </summary>
        /// <param name="item">Element to be removed</param>
        /// <returns>True, if the element was found and removed</returns>
        public virtual bool Remove(T item)
        {
            // Looks up by Name, so an element stored under a different explicit key is not
            // removed.
            return Remove(item.Name);
        }


        /// <summary>
        /// Removes element from the collection. The name is used as the key.
        /// </summary>
        /// <param name="key">Name of the element to be removed</param>
        /// <returns>True, if the element was found and removed</returns>
        public virtual bool Remove(string key)
        {
            // Returns false on a missing key without logging, unlike Get.
            bool result = _container.Remove(key);

            if (result)
            {
                // The event fires only when something was actually removed.
                OnElementRemoved(key);
            }

            return result;
        }

        #endregion

        #region Additional members

        /// <summary>
        /// Indexer
        /// </summary>
        public virtual T this[string key]
        {
            // Read-only: adding goes through Add so the duplicate rule and the event are applied.
            get { return Get(key); }
        }

        /// <summary>
        /// Checks if the item is presented in the collection
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual bool Contains(T item)
        {
            // Matches by Name only, not by reference, so a different object with the same name
            // counts as contained.
            return _container.ContainsKey(item.Name);
        }

        /// <summary>
        /// Checks if such key is presented in the collection
        /// </summary>
        /// <param name="key">Key, which is to be looked for</param>
        /// <returns></returns>
        public virtual bool Contains(string key)
        {
            return _container.ContainsKey(key);
        }


        /// <summary>
        /// Element of the event - fires when an element is removed from collection
        /// </summary>
        /// <param name="key"></param>
        public delegate void ElementRemovedHandler(string key);

        /// <summary>
        /// Fires, when an element is removed from collection
        /// </summary>
        public event ElementRemovedHandler ElementRemoved = null;

        /// <summary>
        /// Fires, when an element is removed from collection
        /// </summary>
        /// <param name="key"></param>
        protected virtual void OnElementRemoved(string key)
        {
            // Handlers run synchronously on the caller's thread, before Remove returns.
            if (ElementRemoved != null)
            {
                ElementRemoved(key);
            }
        }



        /// <summary>
        /// Element of the event - fires when an element is added to the collection
        /// </summary>
        /// <param name="key"></param>
        public delegate void ElementAddedHandler(string key, T element);

        /// <summary>
        /// Fires, when an element is added to the collection
        /// </summary>
        public event ElementAddedHandler ElementAdded = null;

        /// <summary>
        /// Fires, when an element is added to the collection. Avoid adding another elements in the event handler (loop prevention), or use inherited from the PostponedCollection class...
        /// </summary>
        /// <param name="key"></param>
        protected virtual void OnElementAdded(string key, T element)
        {
            if (ElementAdded != null)
            {
                // Handlers run inside Add before the context is restored; adding from a handler
                // recurses into Add.
                ElementAdded(key, element);
            }
        }


        /// <summary>
        /// Returns the Keys collection - represents all keys stored in the collection
        /// </summary>
        public Dictionary<string, T>.KeyCollection Keys
        {
            // This is a live view of the internal dictionary; changing the collection while
            // enumerating it throws.
            get { return _container.Keys; }
        }


        /// <summary>
        /// Returns the Values collection - represents all elements stored in the collection
        /// </summary>
        public Dictionary<string, T>.ValueCollection Values
        {
            get { return _container.Values; }
        }


        /// <summary>
        /// Count of elements in the collection
        /// </summary>
        public int Count
        {
            get { return _container.Count; }
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// GetEnumerator implementation
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Enumeration order is dictionary order, not sorted and not promised to follow
            // insertion.
            return _container.Values.GetEnumerator();
        }

        #endregion
        #region IEnumerable Members

        /// <summary>
        /// IEnumerable implementation
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _container.Values.GetEnumerator();
        }

        #endregion
    }
}
