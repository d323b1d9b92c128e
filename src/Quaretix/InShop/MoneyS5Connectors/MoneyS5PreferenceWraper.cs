/*
 * Exposes the Money S5 connector's preferences as typed properties over the preference list handed
 * to the base wrapper. Each property reads and writes the preference whose key equals its own
 * name: flags go through GetAsBoolean with false as the fallback and through SavePreference, and
 * the cutoff time goes through GetAsDateTime.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.MoneyS5Connectors
{
	/// <summary>
	/// Preferences of the Money S5 connector.
	/// </summary>
	public class MoneyS5PreferenceWraper : PreferenceWraper
	{
		public MoneyS5PreferenceWraper(List<Preference> preferenceCollection)
			: base(preferenceCollection)
		{ }

		public bool ImportCategoryImg
		{
			get { return this.GetAsBoolean("ImportCategoryImg", false); }
			set { this.SavePreference("ImportCategoryImg", value); }
		}

		public bool ImportProductImg
		{
			get { return this.GetAsBoolean("ImportProductImg", false); }
			set { this.SavePreference("ImportProductImg", value); }
		}

		/// <summary>Pictures of products are read from the database of Money S5.</summary>
		public bool ImportProductImgDB
		{
			get { return this.GetAsBoolean("ImportProductImgDB", false); }
			set { this.SavePreference("ImportProductImgDB", value); }
		}

		public bool ImportProductAttachmentDB
		{
			get { return this.GetAsBoolean("ImportProductAttachmentDB", false); }
			set { this.SavePreference("ImportProductAttachmentDB", value); }
		}

		public bool PrioritizeImageFromDB
		{
			get { return this.GetAsBoolean("PrioritizeImageFromDB", false); }
			set { this.SavePreference("PrioritizeImageFromDB", value); }
		}

		/// <summary>Orders created before this time are not exported.</summary>
		public DateTime OrderDateTimeIgnoreTo
		{
			get { return this.GetAsDateTime("OrderDateTimeIgnoreTo"); }
			// Stored with the culture-independent "s" pattern (yyyy-MM-ddTHH:mm:ss), so the text
			// does not depend on the current culture and fractional seconds are dropped.
			set { this.SavePreference("OrderDateTimeIgnoreTo", value.ToString("s", CultureInfo.InvariantCulture)); }
		}
	}
}
