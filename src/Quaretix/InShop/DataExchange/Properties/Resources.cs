using System.Drawing;

namespace Quaretix.InShop.DataExchange.Properties
{
	/// <summary>
	/// Images of the exchange: blank placeholders of the sizes the code uses.
	/// </summary>
	internal class Resources
	{
		/// <summary>Picture written for a file that has no picture (48 x 48).</summary>
		internal static Bitmap none48
		{
			get { return new Bitmap(48, 48); }
		}
	}
}
