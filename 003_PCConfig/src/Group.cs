/*
 * Describes a group by byte number and name. CompareTo sorts groups by Number alone and places
 * null first. Equals compares both fields, and ToString renders number 3 with name "Hall" as "3 -
 * Hall".
 */
namespace PC_Config
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Klasse für Gruppen
	/// </summary>
	public class Group:IComparable<Group>,IEquatable<Group>
	{
		public Byte Number;
		public String Name;
	
		public Group()
		{
			this.Number = 0;
			this.Name = String.Empty;
		}

		public Group(Byte number, String name)
		{
			this.Number = number;
			this.Name = name;
		}

		// Implement the generic CompareTo method with the Comparable
		// interface.
		public int CompareTo(Group other)
		{
			if (other == null) 
			{
				return 1;
			}
			else 
			{ 
				return this.Number.CompareTo(other.Number); 
			}
		}

		public override string ToString()
		{
			return String.Format("{0} - {1}",this.Number,this.Name);
		}
		/// <summary>
		/// Name is compared with string ==, which is ordinal and case-sensitive; other must not be
		/// null.
		/// </summary>
		public bool Equals(Group other)
		{
			bool retVal = true;
			if (this.Number != other.Number)
			{
				retVal = false;
			}
			if (this.Name != other.Name)
			{
				retVal = false;
			}
			return retVal;
		}
	}
}
