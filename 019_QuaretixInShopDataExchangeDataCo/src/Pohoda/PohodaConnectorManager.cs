using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.PohodaConnectors;

namespace Quaretix.InShop.DataExchange.DataConnectors.Pohoda
{
	/// <summary>
	/// Designer side of the Pohoda connector.
	/// </summary>
	public class PohodaConnectorManager : DataConnectorManager
	{
		private PohodaSetuper _setuper;

		public PohodaConnectorManager(DesignerInfrastructure infrastructure)
			: base(infrastructure)
		{
			_setuper = DataConnectorDeployer.Deploy<PohodaSetuper>(typeof(PohodaConnector));
		}

		public PohodaSetuper Setuper
		{
			get { return _setuper; }
		}

		public override ValidResult GenerateConfig()
		{
			ValidResult result = _setuper.Valid();
			if (result.IsValid) _setuper.Save();
			return result;
		}

		public override bool IsConnected()
		{
			return _setuper.IsConnected();
		}

		protected override DataConnectorConvertor GetConvertor()
		{
			return new PohodaConnectorConvertor(Infrastructure.BusinessCore, this);
		}
	}
}
