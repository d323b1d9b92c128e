namespace Quaretix.InShop.ShopManager
{
	/// <summary>
	/// Volby pro rozdělení na vety
	/// </summary>
	public class SentenceSplitOptions
	{
		/// <summary>
		/// Minimální počet znaků na větu
		/// </summary>
		public int MinSentenceLen = 6;
		/// <summary>
		/// Minimální počet znaků zbytku textu
		/// </summary>
		public int MinRestLen = 10;
		/// <summary>
		/// Věty musí být odděleny mezerou
		/// </summary>
		public bool SpaceBetweenSentencesRequired = true;
		/// <summary>
		/// Dělit i uprostřed čísel jako třeba 11.20
		/// </summary>
		public bool SplitNumbers = false;

	}

}
