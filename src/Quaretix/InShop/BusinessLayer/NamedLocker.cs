using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// One lock object per name (compared as given), kept for the life of the locker.
	/// </summary>
	public class NamedLocker
	{
		private readonly Dictionary<string, object> _locks = new Dictionary<string, object>();

		public object GetLock(string name)
		{
			lock (_locks)
			{
				object o;
				if (!_locks.TryGetValue(name, out o))
				{
					o = new object();
					_locks.Add(name, o);
				}
				return o;
			}
		}
	}
}
