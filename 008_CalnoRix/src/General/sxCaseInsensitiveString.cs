using System;
using System.Collections.Generic;
using System.Collections;

namespace CalnoRix.General
{
    //! this class defines a string which comparison is case insensitive
    /*!
            \ingroup CalnoRixCommonLIB
            \brief this class defines a string which comparison is case insensitive
    */    
	public class sxCaseInsensitiveString : IEnumerable, IEnumerator
	{
		/// <summary>
		/// The class is its own enumerator. GetEnumerator must be called before Current, MoveNext
		/// or Reset, or m_iter is null. Nested loops over one instance share a single position.
		/// </summary>
		private IEnumerator m_iter;

        //! The string value
        /*!
            the value which is wrapped by this class
        */                
		public string val = "";
        //! Initialised the wrapper class with a given string value
        /*!
                \param Val the string value
        */                        
		public sxCaseInsensitiveString(string Val)
		{
			// Both null and empty become String.Empty, so val is never null.
			if (!string.IsNullOrEmpty(Val))
				this.val = Val;
			else
				this.val = String.Empty;
		}

        //! implicit conversion from string
		public static implicit operator sxCaseInsensitiveString(string str)
		{
			return new sxCaseInsensitiveString(str);
		}

        //! implicit conversion from int
		public static implicit operator sxCaseInsensitiveString(int str)
		{
			// The int is converted with the current culture, for example 42 becomes "42".
			return new sxCaseInsensitiveString(str.ToString());
		}

        //! is true if source and other are versions of same string
		public static bool operator ==(sxCaseInsensitiveString source, object other)
		{
			try
			{
				
				// A null other equals only a null source. A null source with a non-null other
				// throws inside the try and yields false.
				if (other == null)
					return ReferenceEquals(source, null);
				// ToLower uses the current culture, so the result can vary between cultures. For
				// example, "ABC" equals "abc".
				return (source.val.ToLower() == other.ToString().ToLower());
			}
			catch
			{
				return false;
			}
		}

        //! is true if source and other are not versions of same string
		public static bool operator !=(sxCaseInsensitiveString source, object other)
		{
			// Unlike ==, there is no catch here. A null source compared with a non-null object
			// throws NullReferenceException.
			if (other == null)
				return !ReferenceEquals(source, null);
			return (source.val.ToLower() != other.ToString().ToLower());
		}

        //! method to get the hash value of the wrapped string object
        /*!
                \return the lower case string object hash code
        */                                
		public override int GetHashCode()
		{
			// Hashing the lower-case value keeps hashes consistent with Equals, so "Abc" and "ABC"
			// hash the same.
			return val.ToLower().GetHashCode();
		}

        //! method to compare the string with another object
        /*!
                \param obj the other object
                \return true if this is versions of same string type, else false
        */                                        
		public override bool Equals(object obj)
		{
			// Equals treats null as an empty string, so an empty wrapper Equals(null) is true,
			// while == null is false.
			string other = obj == null ? "" : obj.ToString();
			return this.val.ToLower() == other.ToLower();
		}

        //! returns the lower case string
		public string ToLower()
		{
			return this.val.ToLower();
		}
        //! returns the upper case string
		public string ToUpper()
		{
			return this.val.ToUpper();
		}

        //! returns the substring with given search parameters
        /*!
                \param start the start index of desired substring
                \param length the length of desired substring
                \return the substring
        */                                                        
		public string SubString(int start, int length)
		{
			// Substring throws ArgumentOutOfRangeException when start or length falls outside val.
			return this.val.Substring(start, length);
		}

        //! returns the substring starting at the given index
        /*!
                \param startIndex the start index of desired substring
                \return the substring
        */                                                                
		public string SubString(int startIndex)
		{
			return this.val.Substring(startIndex);
		}

        //! returns the lenght of the string
		public int Length
		{
			get
			{
				return this.val.Length;
			}
		}

        //! returns the char at the desired position
        /*!
                \param Index the index of char to be returned
        */        
		public char this[int Index]
		{
			get
			{
				return this.val[Index];
			}
		}

        //! overridden ToString method - retruns the wrapped string
		public override string ToString()
		{
			return this.val;
		}

        //! part of ienumerator implementation
        public object Current
        {
            get { return m_iter.Current; }
        }

        //! part of ienumerator implementation
        public bool MoveNext()
		{
			return m_iter.MoveNext();
		}

        //! part of ienumerator implementation
        public void Reset()
		{
			m_iter.Reset();
		}

        //! part of ienumerator implementation
		public System.Collections.IEnumerator GetEnumerator()
		{
			// Each call restarts enumeration at the first character and returns this instance.
			this.m_iter = this.val.GetEnumerator();
			return this;
		}

	}
}
