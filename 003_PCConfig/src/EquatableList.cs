using System;
using System.Collections.Generic;
using System.Linq;

namespace PC_Config
{
	public class EquatableList<T>:
		List<T>, 
		IEquatable<List<T>>
	{
		/// <summary>
		/// Compares the two lists as unordered sets: order is ignored and each item only needs to
		/// be present in other.
		/// </summary>
		public bool Equals(List<T> other)
		{

			bool retVal = true;
			// Wenn Anzahl der Eintrage ungleich dann nicht gleich
			if (this.Count != other.Count)
			{
				return false;
			}
			// Wenn Anzahl gleich dann werden die einzelnen Elemente verglichen
			else
			{
				// Duplicates are not counted, so [a, a, b] and [a, b, b] compare equal.
				foreach (T subItem in this)
				{
					if (!other.Contains(subItem))
					{
						retVal = false;
						break;
					}
				}
			}
			return retVal;
		}
	}
}
