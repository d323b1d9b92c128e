using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Subjects;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Users.Subjects
{
	/// <summary>
	/// Contains the data of one firm
	/// </summary>
	public class FirmData : GenISObjectData
	{
		#region properties
		/// <summary>
		/// Main attributes of firm
		/// </summary>
		public FirmAttributes Firm;

		#endregion

		/// <summary>
		/// Class constructor
		/// </summary>
		public FirmData()	{		}
	}
}
