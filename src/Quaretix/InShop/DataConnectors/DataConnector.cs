/*
 * Runs one exchange over a channel of the loaded configuration. Execute first copies the Mode of
 * each public Mode property marked with the mapper attribute onto the channel entity of the same
 * name, keeping only entities whose Mode is not None. It then subscribes listeners to the three
 * events for this run and starts the log. Import calls the provider's Select before the
 * transforms; export runs the transforms before Update. The provider's state is folded into
 * SUCCESS, INCOMPLETED or FAIL for the log and the final Completed event.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataConnectors.Log;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.DataConnectors
{
	/// <summary>
	/// Exchange between InShop and an external system by its configuration.
	/// Import: the data provider makes the external system give its data (Select), the
	/// transformator turns them into InShop files. Export: the InShop files are transformed and
	/// the data provider hands them to the external system (Update). Every step is reported by
	/// ExecuteBegin / ExecuteCompleted; a handler may stop the run (CancelRequired). Which entities
	/// run is given by the Mode properties marked [ExchangeEntityMapper].
	/// </summary>
	public abstract class DataConnector
	{
		private Configuration _configuration;
		private DataStoreInfo _dataStore;
		private FileDownloader _fileDownloader = new FileDownloader();
		protected IRelationDatabase relationDatabase;
		protected bool useOrderPreferenceLastChangeDate;

		/// <summary>
		/// Modes chosen for the next run; Execute copies each one onto the channel entity whose
		/// Name equals the property name.
		/// </summary>
		private Mode _importCustomer;
		private Mode _importOrder;
		private Mode _importProduct;
		private Mode _exportCustomer;
		private Mode _exportOrder;

		public event EventHandler<ExecutedBeginEventArgs> ExecuteBegin;
		public event EventHandler<ExecutedCompletedEventArgs> ExecuteCompleted;
		public event EventHandler<ExecutedFailEventArgs> ExecuteFailed;

		/// <summary>
		/// The configuration file is loaded once here; if Load throws, no connector is built.
		/// </summary>
		protected DataConnector(string configurationPath, DataStoreInfo dataStore, IRelationDatabase relationDatabase)
			: this(ConfigurationManager.Load(configurationPath), dataStore, relationDatabase)
		{
		}

		protected DataConnector(Configuration configuration, DataStoreInfo dataStore, IRelationDatabase relationDatabase)
		{
			_configuration = configuration;
			_dataStore = dataStore;
			this.relationDatabase = relationDatabase;
		}

		#region Properties

		public Configuration Configuration
		{
			get { return _configuration; }
		}

		public DataStoreInfo DataStore
		{
			get { return _dataStore; }
		}

		/// <summary>Downloads of files (pictures) started during the run.</summary>
		public FileDownloader FileDownloader
		{
			get { return _fileDownloader; }
		}

		/// <summary>
		/// The property name must equal an ExchangeEntity.Name in the channel, or its Mode is never
		/// applied.
		/// </summary>
		[ExchangeEntityMapper]
		public Mode ImportCustomer
		{
			get { return _importCustomer; }
			set { _importCustomer = value; }
		}

		[ExchangeEntityMapper]
		public Mode ImportOrder
		{
			get { return _importOrder; }
			set { _importOrder = value; }
		}

		[ExchangeEntityMapper]
		public Mode ImportProduct
		{
			get { return _importProduct; }
			set { _importProduct = value; }
		}

		[ExchangeEntityMapper]
		public Mode ExportCustomer
		{
			get { return _exportCustomer; }
			set { _exportCustomer = value; }
		}

		[ExchangeEntityMapper]
		public Mode ExportOrder
		{
			get { return _exportOrder; }
			set { _exportOrder = value; }
		}

		#endregion

		#region Connector parts

		protected abstract DataProvider GetDataProvider();
		protected abstract IRelationDatabase GetRelationDatabase();
		protected abstract DataConnectorTransformator GetDataTransformator();

		protected virtual void BeforeExecuteImport(IEnumerable<ExchangeEntity> items)
		{
		}

		protected virtual void BeforeExecuteExport(IEnumerable<ExchangeEntity> items)
		{
		}

		/// <summary>
		/// Whether the InShop importer may delete an object missing in the imported data.
		/// </summary>
		public virtual bool GetCanDeleteItem(BaseBusinessObject item, string configName, ExchConfigItem rootItem, int mode)
		{
			// Returning true allows the delete for every item unless a derived class overrides
			// this method.
			return true;
		}

		#endregion

		#region Run

		public void ExecuteImport()
		{
			Execute(_configuration.Channels.Import, true);
		}

		public void ExecuteExport()
		{
			Execute(_configuration.Channels.Export, false);
		}

		/// <summary>Entities of the channel with the Modes of the mapper properties.</summary>
		private List<ExchangeEntity> MapEntities(Channel channel)
		{
			// Reflection on the runtime type also finds public Mode properties declared in derived
			// classes.
			foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.PropertyType != typeof(Mode) || !property.IsDefined(typeof(ExchangeEntityMapperAttribute), true)) continue;
				Mode mode = (Mode)property.GetValue(this, null);
				// Every entity with a matching name gets the Mode. Entities with no matching
				// property keep whatever Mode they already hold, because entities are changed in
				// place and keep their Mode between runs.
				foreach (ExchangeEntity entity in channel.Entites)
					if (entity.Name == property.Name) entity.Mode = mode;
			}
			List<ExchangeEntity> result = new List<ExchangeEntity>();
			foreach (ExchangeEntity entity in channel.Entites)
			{
				// Transfers is cleared on each run, so nothing left from an earlier run on the
				// same configuration remains. Owner is set on every entity's transforms, including
				// entities left out because their Mode is None.
				entity.Transfers.Clear();
				foreach (Transform transform in entity.TransferElements)
					transform.Owner = entity;
				if (entity.Mode != Mode.None) result.Add(entity);
			}
			return result;
		}

		private List<IDataConnectorListener> CreateListeners()
		{
			List<IDataConnectorListener> listeners = new List<IDataConnectorListener>();
			// This listener is subscribed first, so it handles each event before the configured
			// listeners do.
			listeners.Add(new ConfigurationManagerListener(_configuration));
			foreach (ListenerType listenerType in _configuration.TransformConfiguration.ListenerTypes)
			{
				// The lookup tries the name as given, then the derived connector's assembly, then
				// this assembly, where a miss throws. Activator needs a public parameterless
				// constructor, and a type that is not an IDataConnectorListener fails the cast.
				Type type = XslExtensionType.ResolveType(listenerType.TypeName, GetType().Assembly);
				listeners.Add((IDataConnectorListener)Activator.CreateInstance(type));
			}
			return listeners;
		}

		private void Execute(Channel channel, bool import)
		{
			List<ExchangeEntity> entities = MapEntities(channel);
			// MapEntities and CreateListeners run before the try block, so their exceptions leave
			// ExecuteImport or ExecuteExport directly and raise no ExecuteFailed.
			List<IDataConnectorListener> listeners = CreateListeners();
			foreach (IDataConnectorListener listener in listeners)
			{
				// Listeners are attached per run and removed in finally, so repeated runs do not
				// pile up handlers. Handlers attached by callers stay subscribed.
				ExecuteBegin += listener.ExecuteBeginHandler;
				ExecuteCompleted += listener.ExecuteCompletedHandler;
				ExecuteFailed += listener.ExecuteFailedHandler;
			}
			LogManager.Start(_configuration.LogService, GetType().Name, _dataStore);
			// action follows the current step so that ExecuteFailed names the step that threw.
			ActionsIdentifier action = import ? ActionsIdentifier.InitialConfig : ActionsIdentifier.GET;
			// result stays FAIL until the run has finished, so the catch block logs FAIL.
			string result = States.FAIL.ToString();
			try
			{
				States state;
				if (import)
				{
					// Begin throws when a handler asks to cancel. The exception lands in the catch
					// below, which logs it and raises ExecuteFailed.
					Begin(action, true);
					BeforeExecuteImport(entities);
					Completed(action, false, States.Ok, entities);

					// the data of the external system, transformed for the InShop import
					Begin(ActionsIdentifier.ImportExec, false);
					action = ActionsIdentifier.DataProviderSelectData;
					state = RunProvider(channel, true);
					action = ActionsIdentifier.TransformData;
					Transform(channel, entities);
					// Set back to ImportExec so the final Completed reports the step that Begin
					// announced above.
					action = ActionsIdentifier.ImportExec;
				}
				else
				{
					Begin(action, true);
					BeforeExecuteExport(entities);
					// On export the transforms finish before Completed(GET) and before the
					// provider's Update is called.
					Transform(channel, entities);
					Completed(action, false, States.Ok, entities);

					action = ActionsIdentifier.WORKSPACE;
					Begin(action, false);
					state = RunProvider(channel, false);
				}
				// Only the provider's state decides the result; a transform either completes or
				// throws.
				States final = FinalState(state);
				result = final.ToString();
				LogManager.Finish(result);
				Completed(action, true, final, entities);
			}
			catch (Exception e)
			{
				// The exception is not rethrown; callers learn of the failure only through the log
				// and ExecuteFailed.
				LogManager.LogMessage(MessageType.Error, e.Message, e);
				LogManager.Finish(result);
				EventHandler<ExecutedFailEventArgs> handler = ExecuteFailed;
				if (handler != null) handler(this, new ExecutedFailEventArgs(action, e.Message, e, entities));
			}
			finally
			{
				foreach (IDataConnectorListener listener in listeners)
				{
					ExecuteBegin -= listener.ExecuteBeginHandler;
					ExecuteCompleted -= listener.ExecuteCompletedHandler;
					ExecuteFailed -= listener.ExecuteFailedHandler;
				}
			}
		}

		/// <summary>
		/// Example: Warning gives INCOMPLETED and Error gives FAIL. Any other state gives SUCCESS,
		/// including Undefine when the provider raised no Completed event.
		/// </summary>
		private static States FinalState(States state)
		{
			switch (state)
			{
				case States.Error:
				case States.Failed:
				case States.FAIL:
				case States.RunCompleteFailed:
					return States.FAIL;
				case States.Warning:
				case States.INCOMPLETED:
					return States.INCOMPLETED;
				default:
					return States.SUCCESS;
			}
		}

		protected void Begin(ActionsIdentifier action, bool isFirst)
		{
			LogManager.LogMessage(MessageType.Info, action.ToString());
			ExecutedBeginEventArgs e = new ExecutedBeginEventArgs(action);
			e.IsFirst = isFirst;
			EventHandler<ExecutedBeginEventArgs> handler = ExecuteBegin;
			if (handler != null) handler(this, e);
			// CancelRequired is read only after every handler has run, so any one of them can
			// cancel the run.
			if (e.CancelRequired)
				throw new ExecutedStornoException(string.Format("Přerušeno uživatelem ({0}).", action));
		}

		protected void Completed(ActionsIdentifier action, bool isExecuteCompleted, States state, IEnumerable<ExchangeEntity> entities)
		{
			EventHandler<ExecutedCompletedEventArgs> handler = ExecuteCompleted;
			if (handler != null) handler(this, new ExecutedCompletedEventArgs(action, isExecuteCompleted, state, entities));
		}

		protected void Failed(ActionsIdentifier action, Exception exception, IEnumerable<ExchangeEntity> entities)
		{
			// Logs the error and raises ExecuteFailed without throwing, so the caller decides
			// whether to go on.
			LogManager.LogMessage(MessageType.Error, exception.Message, exception);
			EventHandler<ExecutedFailEventArgs> handler = ExecuteFailed;
			if (handler != null) handler(this, new ExecutedFailEventArgs(action, exception.Message, exception, entities));
		}

		/// <summary>Select (import) or Update (export) of the data provider; its failure is thrown.</summary>
		private States RunProvider(Channel channel, bool select)
		{
			DataProvider provider = GetDataProvider();
			States state = States.Undefine;
			Exception failure = null;
			// state and failure are read right after Select or Update returns, so only events
			// raised before that return are counted.
			EventHandler<EventArgs<States>> completed = delegate(object sender, EventArgs<States> e) { state = e.Value; };
			// Only the first reported failure is kept.
			EventHandler<EventArgs<Exception>> failed = delegate(object sender, EventArgs<Exception> e) { if (failure == null) failure = e.Value; };
			if (select)
			{
				provider.SelectCompleted += completed;
				provider.SelectFailed += failed;
				provider.Select(channel);
			}
			else
			{
				provider.UpdateCompleted += completed;
				provider.UpdateFailed += failed;
				provider.Update(channel);
			}
			if (failure != null)
				throw failure is DataConnectorException ? failure : new DataProviderException(failure.Message, failure);
			LogManager.DataProviderMessage(MessageType.Info, (select ? "Select: " : "Update: ") + state);
			return state;
		}

		/// <summary>Runs the file transforms of the entities in the folders of the channel.</summary>
		private void Transform(Channel channel, IEnumerable<ExchangeEntity> entities)
		{
			DataConnectorTransformator transformator = GetDataTransformator();
			// The folders are set before any transform runs, so every transform of the run uses
			// this channel's locations.
			transformator.SetLocations(channel.Locations);
			foreach (ExchangeEntity entity in entities)
			{
				// Logged only for the entities passed in, which Execute limits to those whose Mode
				// is not None.
				LogManager.AddExchangeEntityInfo(new ExchangeEntityInfo() { Name = entity.Name, Mode = entity.Mode });
				foreach (Transform transform in entity.TransferElements)
					if (!(transform is TransformElement))
						transformator.Transform(transform);
			}
		}

		#endregion
	}
}
