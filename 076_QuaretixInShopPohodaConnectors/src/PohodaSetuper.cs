using System.IO;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.PohodaConnectors
{
	/// <summary>
	/// Settings of the Pohoda connector.
	/// </summary>
	public class PohodaSetuper : BaseSetuper
	{
		public PohodaSetuper(string configurationPath)
			: base(configurationPath)
		{
		}

		public PohodaPreferenceWraper PreferenceWraper
		{
			get { return Configuration.GetPreferenceWraper<PohodaPreferenceWraper>(); }
		}

		/// <summary>The program of Pohoda given in the binding exists.</summary>
		public override bool IsConnected()
		{
			string program = Configuration.Channels.Export.Binding.Address;
			return !string.IsNullOrEmpty(program) && File.Exists(program);
		}

		protected override void PrepareToSave()
		{
		}
	}
}
