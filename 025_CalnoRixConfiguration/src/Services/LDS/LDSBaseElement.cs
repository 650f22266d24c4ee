/*
 * Wraps one System.DirectoryServices DirectoryEntry and gives subclasses typed read and write
 * access to its attributes, with setters that skip values already stored. Static helpers open
 * entries with the shared LDSCredentials when set and convert between 64-bit numbers and the COM
 * large-integer form. This object owns the wrapped entry: Dispose or the finalizer disposes it
 * once, and later access through de throws.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using libSecureStream;
using CalnoRix.Configuration.Exceptions;

namespace CalnoRix.Configuration.Services.LDS
{
	public class LDSBaseElement : IDisposable
	{
		DirectoryEntry deEntry = null;
		/// <summary>
		/// Shared by every instance and thread; when set, entries opened by both static factories
		/// bind as Domain\UserName with its password.
		/// </summary>
		private static NetworkCredential ldsCredentials = null;
		private bool disposed = false;
        private object lckDispose = new object();

		public LDSBaseElement()
		{
		}

		/// <summary>
		/// Checks state on every access, so use after Dispose, or before a subclass assigns an
		/// entry, throws here instead of failing later inside a directory call.
		/// </summary>
		protected DirectoryEntry de
		{
            get
            {
                if (disposed)  throw new Exception("An attempt was made to use LDS object that was disposed.");

                if (deEntry == null)  throw new Exception("Directory entry is null");
                return deEntry;
            }
			set { deEntry = value; }
		}

		public string DistinguishedName
		{
			get
			{
				return Convert.ToString(deEntry.Properties["distinguishedName"].Value);
			}
		}

		public string Name
		{
			get
			{
				return Convert.ToString(GetPropertyValue("cn"));
			}
		}

		protected string LDAPPath
		{
			get { return de.Path; }
		}

		protected virtual object GetPropertyValue(string prop)
		{
			return de.InvokeGet(prop);
		}

        /// <summary>
        /// Skips the write when both values are null or the stored value equals the new one. A null
        /// new value clears every value of the attribute instead of storing null; other values are
        /// written and held until CommitChanges.
        /// </summary>
        protected virtual void SetPropertyValue(string prop, object value)
		{
			object existingValue = de.InvokeGet(prop);
			if (existingValue == null)
			{
				if (value == null) return;
			}
			else if (value != null)
			{
				if (existingValue.Equals(value)) return;
			}

			if (value == null)
			{
				de.Properties[prop].Clear();
				return;
			}
			de.InvokeSet(prop, value);
		}

		protected virtual long GetLongValue(string prop)
		{
			return LDSBaseElement.GetLongValue(de.InvokeGet(prop));
		}

		protected virtual void SetLongValue(string prop, long value)
		{
            // Large-integer attributes take the COM form, so the value is split into 32-bit
            // halves, e.g. 0x100000005 gives HighPart 1 and LowPart 5; the COM object is released
            // whether or not the write succeeds.
            ActiveDs.LargeIntegerClass li = new ActiveDs.LargeIntegerClass();
            try
            {
                li.HighPart = (int)(value >> 32);
                li.LowPart = (int)(value & 0xffffffff);
                de.InvokeSet(prop, li);
            }
            finally
            {
                Marshal.ReleaseComObject(li);
            }
		}

		internal static long GetLongValue(object valueDE)
		{
			if (valueDE is System.Int64) return (long)valueDE;
			ActiveDs.IADsLargeInteger ivalue = valueDE as ActiveDs.IADsLargeInteger;
			if (ivalue == null) return 0;
			try
			{
				long val = ((long)ivalue.HighPart) << 32;
				// LowPart is read as unsigned so a low half of -1 adds 0xFFFFFFFF instead of
				// sign-extending over the high half; a plain Int64 is returned as is and any other
				// input, null included, yields 0.
				uint valLow = (uint)ivalue.LowPart;
				val = val | valLow;
				return val;
			}
			finally
			{
				Marshal.ReleaseComObject(ivalue);
			}

		}

		/// <summary>
		/// Touches the attribute only when the two sets differ: stored values are cleared and new
		/// ones added, and a null or empty array leaves the attribute cleared.
		/// </summary>
		protected virtual void SyncMultiValueProperty(string prop, System.Collections.IEnumerable existing, string[] value)
		{
			if (!AreTheSame(existing, value))
			{
				var col = de.Properties[prop];
				if (col != null)
				{
					if (col.Count > 0) col.Clear();
				}
				if (value != null && value.Length > 0)
				{
					if (col == null)
					{
						de.InvokeSet(prop, value);
						return;
					}
					foreach (var r in value) col.Add(r);
				}
			}
		}

		/// <summary>
		/// Order is ignored: every item of value must be in existing and the counts must match,
		/// e.g. existing {a, b} against {b, a} is true, while {a} gives 1 against 2 and is false.
		/// Both null is true; one null is false.
		/// </summary>
		protected bool AreTheSame(System.Collections.IEnumerable existing, System.Collections.IEnumerable value)
		{
			if (existing == null)
			{
				if (value == null) return true;
			}
			if (existing == null || value == null) return false;

			Dictionary<object, object> dict = new Dictionary<object, object>();
			foreach (var v in existing) dict[v] = v;
			int cnt = 0;
			foreach (var v in value)
			{
				if (!dict.ContainsKey(v)) return false;
				cnt++;
			}

			return (cnt == dict.Count);
		}

		internal static NetworkCredential LDSCredentials
		{
			get { return LDSBaseElement.ldsCredentials; }
			set { LDSBaseElement.ldsCredentials = value; }
		}

		internal static DirectoryEntry CreateDirectoryEntry(string path)
		{
            DirectoryEntry entry = null;
            if (LDSCredentials == null)
            {
                entry = SecureDirectory.CreateDirectoryEntry(path);
            }
            else
            {
                entry = SecureDirectory.CreateDirectoryEntry(path, string.Format("{0}\\{1}", LDSCredentials.Domain, LDSCredentials.UserName), LDSCredentials.Password);
            }
			return entry;
		}

		/// <summary>
		/// RefreshCache forces the bind, so a missing object or server shows up here. Returns true
		/// with parent set only on success; one specific directory extended error and all other
		/// failures return false, and one specific COM error code becomes a
		/// ConfigurationDBNotFoundException.
		/// </summary>
		internal static bool TryCreateDirectoryEntry(string path, out DirectoryEntry parent)
		{
			DirectoryEntry tmp = null;
            if (LDSCredentials == null)
            {
                tmp = SecureDirectory.CreateDirectoryEntry(path);
            }
            else
            {

                tmp = SecureDirectory.CreateDirectoryEntry(path, string.Format("{0}\\{1}", LDSCredentials.Domain, LDSCredentials.UserName), LDSCredentials.Password);
            }

			parent = null;
			try
			{
				tmp.RefreshCache();
				parent = tmp;
				return true;
			}
			catch (DirectoryServicesCOMException ex)
			{
				if (ex.ExtendedError == 0x208D)
				{
					return false;
				}

			}
			catch (COMException cex)
			{
				if (cex.ErrorCode == -2147016646)
				{
					throw new ConfigurationDBNotFoundException(string.Format("LDS Server is not available\r\nLDAP path: '{0}'", path),cex);
				}
			}
			catch (Exception ex)
			{
				LogException(ex, path);
			}

			return false;
		}

		private static void LogException(Exception excep, string additional)
		{
		}

		~LDSBaseElement()
		{
            try
            {
                Dispose(false);
            }
            catch (Exception)
            {
            }
		}

		public void Dispose()
		{
			Dispose(true);
		}

        /// <summary>
        /// The lock makes the disposed check and set atomic between explicit Dispose and the
        /// finalizer; SuppressFinalize runs only on the explicit path.
        /// </summary>
        private void Dispose(bool dispose)
		{
            lock (lckDispose)
			{
				if (disposed) return;
				if (deEntry != null)
				{
					deEntry.Dispose();
				}
				disposed = true;
			}
			if (dispose)
			{
                GC.SuppressFinalize(this);
			}
		}

		public virtual void CommitChanges()
		{
			de.CommitChanges();
		}

		public DirectoryEntry GetDirectoryEntry()
		{
			return de;
		}
	}
}
