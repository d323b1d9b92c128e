using System;
using System.Collections.Generic;

using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Guards logins against guessing: failed logins are recorded, and a source with too many of
	/// them is refused for a while.
	/// </summary>
	public interface IInShopLoginProtector
	{
		void Initialize(IBaseShopManager shopManager, string physicalAppPath);
		bool IsEnabled { get; set; }
		bool CanLogin(string ipAddress);
		bool CanLogin(Account account);
		void WriteFailedLogin(string loginType, string userID, string ipAddress);
	}

	/// <summary>
	/// Built-in protector: keeps the failed logins of the application in memory. An IP address or
	/// an account with MaxFailedLogins failures within BlockTime is refused until they age out.
	/// </summary>
	public class BaseLoginProtector : IInShopLoginProtector
	{
		protected const int MaxFailedLogins = 5;
		protected static readonly TimeSpan BlockTime = TimeSpan.FromMinutes(15);

		private static readonly Dictionary<string, List<DateTime>> failedLogins = new Dictionary<string, List<DateTime>>(StringComparer.OrdinalIgnoreCase);

		private bool isEnabled = true;
		protected IBaseShopManager shopManager;
		protected string physicalAppPath;

		public virtual void Initialize(IBaseShopManager shopManager, string physicalAppPath)
		{
			this.shopManager = shopManager;
			this.physicalAppPath = physicalAppPath;
		}

		public bool IsEnabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public virtual bool CanLogin(string ipAddress)
		{
			return !isEnabled || countFailures("ip:" + ipAddress) < MaxFailedLogins;
		}

		public virtual bool CanLogin(Account account)
		{
			if (account == null)
				return false;
			return !isEnabled || countFailures("user:" + account.IDAccount) < MaxFailedLogins;
		}

		/// <summary>
		/// The failure counts for the IP address and for the user ID.
		/// </summary>
		public virtual void WriteFailedLogin(string loginType, string userID, string ipAddress)
		{
			if (!isEnabled)
				return;
			DateTime now = DateTime.Now;
			addFailure("ip:" + ipAddress, now);
			addFailure("user:" + userID, now);
			if (shopManager != null)
				shopManager.LogToDB(string.Format("Failed login ({0}): user '{1}', IP {2}", loginType, userID, ipAddress));
		}

		private static void addFailure(string key, DateTime time)
		{
			lock (failedLogins)
			{
				List<DateTime> times;
				if (!failedLogins.TryGetValue(key, out times))
				{
					times = new List<DateTime>();
					failedLogins.Add(key, times);
				}
				times.Add(time);
			}
		}

		/// <summary>
		/// Failures older than BlockTime are dropped as they are counted.
		/// </summary>
		private static int countFailures(string key)
		{
			lock (failedLogins)
			{
				List<DateTime> times;
				if (!failedLogins.TryGetValue(key, out times))
					return 0;
				DateTime limit = DateTime.Now - BlockTime;
				times.RemoveAll(delegate(DateTime t) { return t < limit; });
				if (times.Count == 0)
					failedLogins.Remove(key);
				return times.Count;
			}
		}
	}
}
