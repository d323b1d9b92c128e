using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Front-end session: the HTTP session of the current request, or an own table where there is
	/// none (no request, sessions off) or after CopyToInternal. Enumeration yields the keys.
	/// </summary>
	public class InshopSessionState : IEnumerable
	{
		private Hashtable internalState;

		private HttpSessionState HttpSession
		{
			get
			{
				if (internalState == null && HttpContext.Current != null)
					return HttpContext.Current.Session;
				return null;
			}
		}

		private Hashtable InternalState
		{
			get
			{
				if (internalState == null)
					internalState = new Hashtable(StringComparer.OrdinalIgnoreCase);
				return internalState;
			}
		}

		public object this[string name]
		{
			get
			{
				HttpSessionState session = HttpSession;
				return session != null ? session[name] : InternalState[name];
			}
			set
			{
				HttpSessionState session = HttpSession;
				if (session != null)
					session[name] = value;
				else
					InternalState[name] = value;
			}
		}

		public void Add(string name, object value)
		{
			HttpSessionState session = HttpSession;
			if (session != null)
				session.Add(name, value);
			else
				InternalState[name] = value;
		}

		public void Remove(string name)
		{
			HttpSessionState session = HttpSession;
			if (session != null)
				session.Remove(name);
			else
				InternalState.Remove(name);
		}

		public int Count
		{
			get
			{
				HttpSessionState session = HttpSession;
				return session != null ? session.Count : InternalState.Count;
			}
		}

		/// <summary>
		/// Copies the keys.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			HttpSessionState session = HttpSession;
			if (session != null)
				((ICollection)session.Keys).CopyTo(array, index);
			else
				InternalState.Keys.CopyTo(array, index);
		}

		public IEnumerator GetEnumerator()
		{
			HttpSessionState session = HttpSession;
			if (session != null)
				return session.Keys.GetEnumerator();
			return InternalState.Keys.GetEnumerator();
		}

		/// <summary>
		/// Without an HTTP session nothing is kept between requests, so each one is new.
		/// </summary>
		public bool IsNewSession
		{
			get
			{
				HttpSessionState session = HttpSession;
				return session == null || session.IsNewSession;
			}
		}

		/// <summary>
		/// From now on this object works on its own copy of the session values; the HTTP session
		/// is left as it is.
		/// </summary>
		public void CopyToInternal()
		{
			HttpSessionState session = HttpSession;
			Hashtable copy = new Hashtable(StringComparer.OrdinalIgnoreCase);
			if (session != null)
			{
				foreach (string key in session.Keys)
					copy[key] = session[key];
			}
			else if (internalState != null)
			{
				foreach (DictionaryEntry entry in internalState)
					copy[entry.Key] = entry.Value;
			}
			internalState = copy;
		}
	}
}
