using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.DataConnectors
{
	/// <summary>
	/// Transformator of a connector: works in the folders of the running channel and hands the
	/// stylesheets the XSL extensions listed in the configuration (XslExtensionTypes, made with
	/// the configuration and the relation database).
	/// </summary>
	public class DataConnectorTransformator : DataTransformator
	{
		private Configuration _configuration;
		private IRelationDatabase _relationDatabase;

		public DataConnectorTransformator(Configuration configuration, IRelationDatabase relationDatabase)
		{
			_configuration = configuration;
			_relationDatabase = relationDatabase;
			if (configuration != null && configuration.TransformConfiguration != null)
			{
				foreach (XslExtensionType extensionType in configuration.TransformConfiguration.XslExtensionTypes)
				{
					Type type = XslExtensionType.ResolveType(extensionType.TypeName, GetType().Assembly);
					XslExtensions.Add(new XslExtensionItem(Activator.CreateInstance(type, configuration, relationDatabase), extensionType.NamespaceUri));
				}
			}
		}

		public Configuration Configuration
		{
			get { return _configuration; }
		}

		public IRelationDatabase RelationDatabase
		{
			get { return _relationDatabase; }
		}

		/// <summary>Works in the folders of the locations (of a channel).</summary>
		public void SetLocations(Locations locations)
		{
			StylesheetLocation = locations.StylesheetLocation;
			SourceDataLocation = locations.SourceDataLocation;
			SourceDataLocationCopy = locations.SourceDataLocationCopy;
			TargetDataLocation = locations.TargetDataLocation;
		}

		/// <summary>Prepares the transforms of the entity for a run in the locations.</summary>
		public void PrepareTransformElement(ExchangeEntity entity, Locations locations)
		{
			SetLocations(locations);
			foreach (Transform transform in entity.TransferElements)
				transform.Owner = entity;
		}

		/// <summary>Compiled stylesheets of the entity's SQL transforms (TransformElement).</summary>
		public List<PrecompiledDataTransformElement> GeneratePreCompiledTranforms(ExchangeEntity entity)
		{
			List<PrecompiledDataTransformElement> result = new List<PrecompiledDataTransformElement>();
			foreach (Transform transform in entity.TransferElements)
			{
				PrecompiledDataTransformElement element = GeneratePreCompiledTranform(transform as TransformElement);
				if (element != null) result.Add(element);
			}
			return result;
		}
	}
}
