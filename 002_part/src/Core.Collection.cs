using System;
using System.Collections;
using System.Collections.Generic;

public static partial class Zentavio
{
    /// <summary>
    /// Collection interface definition 
    /// </summary>
    /// <typeparam name="T">Element type</typeparam>
    public interface ICollection<T> : IEnumerable<T> where T : class
    {
        /// <summary>
        /// Count of element
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Gets element at index (null if index is invalid)
        /// </summary>
        /// <param name="index">Target element index</param>
        /// <returns>Element</returns>
        T this[int index] { get; }
        /// <summary>
        /// Gets elements
        /// </summary>
        IEnumerable<T> Items { get; }
    }
    /// <summary>
    /// SubClass of Collection with fixed element counts
    /// </summary>
    /// <typeparam name="T">Element type</typeparam>
    public class FixedCollection<T> : ICollection<T> where T : class
    {
        /// <summary>
        /// Slots are null until defined; a defined slot can never be replaced or cleared.
        /// </summary>
        private T[] m_Items;
        
        /// <summary>
        /// Count of element
        /// </summary>
        public int Count { get { return m_Items.Length; } }
        /// <summary>
        /// Gets element at index (null if index is invalid)
        /// </summary>
        /// <param name="index">Target element index</param>
        /// <returns>Element</returns>
        public T this[int index] { get { return (index >= 0) && (index < m_Items.Length) ?m_Items[index] : null; } }
        /// <summary>
        /// Gets elements
        /// </summary>
        public IEnumerable<T> Items { get { return m_Items; } }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return ((IEnumerable<T>)m_Items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="count">Defines element count</param>
        public FixedCollection(int count)
        {
            // A negative count throws here; zero gives a collection where every Define fails.
            m_Items = new T[count];
        }
        /// <summary>
        /// Defines element at first null free index
        /// </summary>
        /// <param name="item">Element to put in collection</param>
        /// <returns>True if element has been defined, False if there is no more null free index (isn't changed).</returns>
        public bool DefineNext(T item)
        {
            // Fills the lowest empty slot, so gaps left by Define at higher indices are filled
            // first.
            for(int index = 0; index < m_Items.Length; ++index)
            {
                if(m_Items[index] == null)
                {
                    // Define still rejects a null item, so DefineNext(null) returns false even
                    // with free slots.
                    return Define(item, index);
                }
            }
            return false;
        }
        /// <summary>
        /// Defines element at index
        /// </summary>
        /// <param name="item">Element to put in collection</param>
        /// <param name="index">Index to placed element</param>
        /// <returns>True if element has been defined, False if index is invalid or it's not null free (isn't changed).</returns>
        public bool Define(T item, int index)
        {
            if((index < 0) || (index >= m_Items.Length))
            {
                return false;
            }
            // Null is refused because a null slot marks the slot as free.
            if((item == null) || (m_Items[index] != null))
            {
                return false;
            }
            m_Items[index] = item;
            return true;
        }
    }
    /// <summary>
    /// SubClass of Collection with dynamic element counts
    /// </summary>
    /// <typeparam name="T">Element type</typeparam>
    public class DynamicCollection<T> : ICollection<T> where T : class
    {
        /// <summary>
        /// Never holds null, since Add refuses it; duplicates are allowed.
        /// </summary>
        private List<T> m_Items;

        /// <summary>
        /// Count of element
        /// </summary>
        public int Count { get { return m_Items.Count; } }
        /// <summary>
        /// Gets element at index (null if index is invalid)
        /// </summary>
        /// <param name="index">Target element index</param>
        /// <returns>Element</returns>
        public T this[int index] { get { return (index >= 0) && (index < m_Items.Count) ? m_Items[index] : null; } }
        /// <summary>
        /// Gets elements
        /// </summary>
        public IEnumerable<T> Items { get { return m_Items; } }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return ((IEnumerable<T>)m_Items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public DynamicCollection()
        {
            m_Items = new List<T>();
        }
        /// <summary>
        /// Clears collection's elements
        /// </summary>
        public void Clear()
        {
            m_Items.Clear();
        }
        /// <summary>
        /// Adds element in to collection
        /// </summary>
        /// <param name="item">Element to add in collection</param>
        /// <returns>True if item added, False if element is Null</returns>
        public bool Add(T item)
        {
            if(item == null)
            {
                return false;
            }
            m_Items.Add(item);
            return true;
        }
    }
}
