using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Automation
{
	/// <summary>
	/// CollectionBase implementation that is marshal-by-ref
	/// </summary>
	[Serializable]
    [ComVisible(false)]
    public abstract class CollectionBaseMarshal : MarshalByRefObject, IList
	{
        #region private properties
        /// <summary>
        /// Every member delegates to this one ArrayList; ownership stays with the instance.
        /// </summary>
        private ArrayList list;
        #endregion
		#region construction
		/// <summary>
		/// Minimal constructor
		/// </summary>
		protected CollectionBaseMarshal()
		{
			list = new ArrayList();
		}

		/// <summary>
		/// Constructor with capacity
		/// </summary>
		/// <param name="capacity">The initial capacity</param>
		protected CollectionBaseMarshal(int capacity)
		{
			list = new ArrayList(capacity);
		}
		#endregion

		#region public properties
		/// <summary>
		/// Capacity (not marshaled across app domains)
		/// </summary>
        [ComVisible(false)]
        public int Capacity
		{
			get
			{
				return list.Capacity;
			}
			set
			{
				list.Capacity = value;
			}
		}
		/// <summary>
		/// Count property
		/// </summary>
		public int Count
		{
			get
			{
				return list.Count;
			}
		}
		/// <summary>
		/// Inner list (not marshaled across app domains)
		/// </summary>
		protected ArrayList InnerList
		{
			get
			{
				return list;
			}
		}
		/// <summary>
		/// List property
		/// </summary>
		protected IList List
		{
			get
			{
				return (IList) list;
			}
		}
		#endregion
		#region public methods
		/// <summary>
		/// CLear
		/// </summary>
		public void Clear()
		{
			list.Clear();
		}
		/// <summary>
		/// GetEnumerator
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
		/// <summary>
		/// Add the specified value
		/// </summary>
		/// <param name="value">The value</param>
		/// <returns></returns>
		public int Add(Object value)
		{
			// Returns the 0-based position of the added item, as ArrayList does.
			return list.Add(value);
		}
		/// <summary>
		/// Contains the specified value
		/// </summary>
		/// <param name="value">The value</param>
		/// <returns></returns>
		public bool Contains(Object value)
		{
			return list.Contains(value);
		}
		/// <summary>
		/// IndexOf the specified value
		/// </summary>
		/// <param name="value">The value</param>
		/// <returns></returns>
		public int IndexOf(Object value)
		{
			// 0-based, -1 when absent, unlike the 1-based automation collections.
			return list.IndexOf(value);
		}
		/// <summary>
		/// Insert the specified value
		/// </summary>
		/// <param name="index">The index</param>
		/// <param name="value">The value</param>
		public void Insert(int index, Object value)
		{
			list.Insert(index, value);
		}
		/// <summary>
		/// Remove the specified value
		/// </summary>
		/// <param name="value">The value</param>
		public void Remove(Object value)
		{
			list.Remove(value);
		}
		/// <summary>
		/// RemoveAt the specified index
		/// </summary>
		/// <param name="index">The index</param>
		public void RemoveAt(int index)
		{   
			list.RemoveAt(index);
		}
		#endregion

		#region IList Members
        /// <summary>
        /// Indexer property
        /// </summary>
        public object this[int index]
        {
            get
            {
                return ((IList)list)[index];
            }
            set
            {
                ((IList)list)[index] = value;
            }
        }
        /// <summary>
        /// IsReadOnly property
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return list.IsReadOnly;
            }
        }
        /// <summary>
        /// IsFixesSize property
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return list.IsFixedSize;
            }
        }
        /// <summary>
        /// CopyTo
        /// </summary>
        /// <param name="array">Target array</param>
        /// <param name="index">Index</param>
        public void CopyTo(Array array, int index)
        {
            list.CopyTo(array, index);
        }
        /// <summary>
        /// SyncRoot property
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return list.SyncRoot;
            }
        }
        /// <summary>
        /// IsSynchronized property
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return list.IsSynchronized;
            }
        }

        #endregion
	}
}
