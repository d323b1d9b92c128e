using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataConnectors.Log;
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

		/// <summary>The exported data files are Pohoda's answers to the export requests.</summary>
		protected override States AnalyzeSelectResult(Channel channel)
		{
			return AnalyzeResponses(GetSourceDataFiles(channel, channel.Entites));
		}

		/// <summary>Pohoda's answers to the import requests are in the binding's download folder.</summary>
		protected override States AnalyzeUpdateResult(Channel channel)
		{
			Metadata downloadPath = channel.Binding.GetMetadata(MetadataTypes.DownloadPath);
			if (downloadPath == null || !Directory.Exists(downloadPath.Value))
				return States.Warning;
			return AnalyzeResponses(Directory.GetFiles(downloadPath.Value, "*.xml"));
		}

		/// <summary>
		/// Pohoda marks its response pack, each response item and each list with state="ok",
		/// "warning" or "error" (the reason in note): any error makes the run Error, else any
		/// warning Warning.
		/// </summary>
		private static States AnalyzeResponses(IEnumerable<string> files)
		{
			States state = States.RunSuccessComplete;
			foreach (string file in files)
			{
				LogManager.BackupFile(BackupFolder.Receive, file);
				XmlDocument answer = new XmlDocument();
				answer.Load(file);
				foreach (XmlElement element in answer.SelectNodes("//*[@state]"))
				{
					string value = element.GetAttribute("state");
					if (value == "error")
					{
						state = States.Error;
						LogManager.DataProviderMessage(MessageType.Error, string.Format("Pohoda: {0} {1}", element.GetAttribute("id"), element.GetAttribute("note")));
					}
					else if (value == "warning" && state != States.Error)
						state = States.Warning;
				}
			}
			return state;
		}
	}
}
