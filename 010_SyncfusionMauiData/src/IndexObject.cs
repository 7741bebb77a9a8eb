using System;
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.Maui.Data
{
	/// <summary>
	/// An IndexObject holds a record entry together with its location.
	/// </summary>
	internal class IndexObject<T> : IComparable<T> where T : RecordEntry, IComparable<T>
	{
		#region Constructor

		/// <summary>
		/// Constructor for IndexObject
		/// </summary>
		public IndexObject(int loc, T val)
		{
			this.Location = loc;
			this.Value = val;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets and Sets the Location.
		/// </summary>
		public int Location { get; set; }

		/// <summary>
		/// Gets and Sets the Value.
		/// </summary>
		public T Value { get; set; }

		#endregion

		#region CompareTo
		/// <summary>
		/// Compares the IndexObjects
		/// </summary>
		public int CompareTo(T other)
		{
			// Compares only the wrapped Value with the other entry; Location plays no part.
			return this.Value.CompareTo(other);
		}

		/// <summary>
		/// Index Object Comparer
		/// </summary>
		internal class IndexObjectComparer : IComparer<IndexObject<T>>
		{
			/// <summary>
			/// Compare the IndexObject
			/// </summary>
			public int Compare(IndexObject<T> obj1, IndexObject<T> obj2)
			{
				// Orders by the hash code of Data, so the result groups records rather than
				// sorting their values. Two records whose hashes match compare as 0 even when
				// their data differs.
				return obj1.Value.Data.GetHashCode().CompareTo(obj2.Value.Data.GetHashCode());
			}
		}
		#endregion

	}
}
