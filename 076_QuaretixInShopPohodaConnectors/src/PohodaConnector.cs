using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.Utils;

namespace Quaretix.InShop.PohodaConnectors
{
	/// <summary>
	/// Connector of the accounting system Pohoda (XML communication of Pohoda started as a program).
	/// </summary>
	public sealed class PohodaConnector : DataConnector
	{
		private Mode _conversion;

		public PohodaConnector(string configurationPath, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
			: base(configurationPath, dataStore, relationDatabase)
		{
		}

		public PohodaConnector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
			: base(configuration, dataStore, relationDatabase)
		{
		}

		[ExchangeEntityMapper]
		public Mode Conversion
		{
			get { return _conversion; }
			set { _conversion = value; }
		}

		protected override DataProvider GetDataProvider()
		{
			return new PohodaDataProvider(Configuration, GetRelationDatabase());
		}

		protected override IRelationDatabase GetRelationDatabase()
		{
			return relationDatabase;
		}

		protected override DataConnectorTransformator GetDataTransformator()
		{
			DataConnectorTransformator transformator = new DataConnectorTransformator(Configuration, GetRelationDatabase());
			transformator.XslExtensions.Add(new Quaretix.InShop.DataConnectors.DataTransformLayer.XslExtensionItem(new PohodaXslExtension(Configuration, GetRelationDatabase())));
			transformator.ConnectorTypeName = typeof(PohodaConnector).Name;
			return transformator;
		}
	}

	/// <summary>
	/// Runs Pohoda with the XML requests of the channel and checks its answers.
	/// </summary>
	internal class PohodaDataProvider : ProcessDataProvider
	{
		public PohodaDataProvider(Configuration configuration, IRelationDatabase relationDatabase)
			: base(configuration, relationDatabase)
		{
		}

		public override void Select(Channel channel)
		{
			States state = States.Warning;
			try
			{
				channel.Locations.SourceDataLocation.TryClear();
				CallApplication(channel.Binding, channel.Entites);
				if (!CheckFiles(CheckFilesMethod.SelectMethod, GetSourceDataFiles(channel, channel.Entites)))
					throw new DataProviderException("Aplikace Pohoda nevyexportovala požadované datové soubory.");
				state = AnalyzeSelectResult(channel);
			}
			catch (Exception e)
			{
				OnSelectFailed(new EventArgs<Exception>(e));
			}
			OnSelectCompleted(new EventArgs<States>(state));
		}

		public override void Update(Channel channel)
		{
			try
			{
				CallApplication(channel.Binding, channel.Entites);
				OnUpdateCompleted(new EventArgs<States>(AnalyzeUpdateResult(channel)));
			}
			catch (Exception e)
			{
				OnUpdateFailed(new EventArgs<Exception>(e));
			}
		}

		protected override States AnalyzeSelectResult(Channel channel)
		{
			return States.RunSuccessComplete;
		}

		protected override States AnalyzeUpdateResult(Channel channel)
		{
			return States.RunSuccessComplete;
		}
	}
}
