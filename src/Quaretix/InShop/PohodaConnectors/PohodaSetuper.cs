using System.IO;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.PohodaConnectors
{
	/// <summary>
	/// Settings of the Pohoda connector: the program of Pohoda (binding address) and the user and
	/// password of its XML communication (binding parameters "User" and "Password").
	/// </summary>
	public class PohodaSetuper : BaseSetuper
	{
		public PohodaSetuper(string configurationPath)
			: base(configurationPath)
		{
			AppPath = Configuration.Channels.Export.Binding.Address;
			UserName = Configuration.Channels.Export.Binding.GetParameterByIdentifier("User").Value;
			Password = Configuration.Channels.Export.Binding.GetParameterByIdentifier("Password").Value;
		}

		public string AppPath { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }

		public PohodaPreferenceWraper PreferenceWraper
		{
			get { return Configuration.GetPreferenceWraper<PohodaPreferenceWraper>(); }
		}

		public override ValidResult Valid()
		{
			ValidResult result = base.Valid();
			if (string.IsNullOrEmpty(AppPath)) result.Add("Není nastavena cesta k aplikaci Pohoda.");
			return result;
		}

		/// <summary>The program of Pohoda given in the binding exists.</summary>
		public override bool IsConnected()
		{
			return !string.IsNullOrEmpty(AppPath) && File.Exists(AppPath);
		}

		protected override void PrepareToSave()
		{
			Configuration.Channels.Export.Binding.Address = AppPath;
			Configuration.Channels.Import.Binding.Address = AppPath;
			Configuration.Channels.Export.Binding.GetParameterByIdentifier("User").Value = UserName;
			Configuration.Channels.Import.Binding.GetParameterByIdentifier("User").Value = UserName;
			Configuration.Channels.Export.Binding.GetParameterByIdentifier("Password").Value = Password;
			Configuration.Channels.Import.Binding.GetParameterByIdentifier("Password").Value = Password;
		}
	}
}
