/*
 * Serves as the base for the external-system side of a channel. Derived classes implement Select
 * to obtain the source files for an import and Update to deliver the target files of an export.
 * They report the outcome through the Completed and Failed events rather than through return
 * values. The helpers build the expected file paths from the channel's locations and the enabled
 * file transforms of entities whose Mode is not None, and CheckFiles checks those paths on disk.
 * Each raiser copies its event to a local first, so a handler removed between the null check and
 * the call cannot cause a null call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// Side of the external system: Select makes it give its data files (import), Update makes
	/// it take the transformed files (export). Results come as events.
	/// </summary>
	public abstract class DataProvider
	{
		/// <summary>
		/// CheckFiles treats Exists and FilesMustExist the same way as SelectMethod.
		/// </summary>
		public enum CheckFilesMethod
		{
			/// <summary>After Select: all source files must be there.</summary>
			SelectMethod,
			/// <summary>After Update: the external system has taken all target files.</summary>
			UpdateMethod,
			Exists,
			FilesMustExist
		}

		private Configuration _configuration;
		private IRelationDatabase _relationDatabase;

		public event EventHandler<EventArgs<States>> SelectCompleted;
		public event EventHandler<EventArgs<Exception>> SelectFailed;
		public event EventHandler<EventArgs<States>> UpdateCompleted;
		public event EventHandler<EventArgs<Exception>> UpdateFailed;
		public event EventHandler<DebugEventArgs> DebugEvent;

		protected DataProvider(Configuration configuration, IRelationDatabase relationDatabase)
		{
			_configuration = configuration;
			_relationDatabase = relationDatabase;
		}

		public Configuration Configuration
		{
			get { return _configuration; }
		}

		public IRelationDatabase RelationDatabase
		{
			get { return _relationDatabase; }
		}

		public abstract void Select(Channel channel);
		public abstract void Update(Channel channel);

		/// <summary>
		/// The default analysis always reports Ok. Derived providers can override it to inspect the
		/// result of the external system.
		/// </summary>
		protected virtual States AnalyzeSelectResult(Channel channel)
		{
			return States.Ok;
		}

		protected virtual States AnalyzeUpdateResult(Channel channel)
		{
			return States.Ok;
		}

		protected void OnSelectCompleted(EventArgs<States> e)
		{
			EventHandler<EventArgs<States>> handler = SelectCompleted;
			if (handler != null) handler(this, e);
		}

		protected void OnSelectFailed(EventArgs<Exception> e)
		{
			EventHandler<EventArgs<Exception>> handler = SelectFailed;
			if (handler != null) handler(this, e);
		}

		protected void OnUpdateCompleted(EventArgs<States> e)
		{
			EventHandler<EventArgs<States>> handler = UpdateCompleted;
			if (handler != null) handler(this, e);
		}

		protected void OnUpdateFailed(EventArgs<Exception> e)
		{
			EventHandler<EventArgs<Exception>> handler = UpdateFailed;
			if (handler != null) handler(this, e);
		}

		protected void debugMessage(string message)
		{
			EventHandler<DebugEventArgs> handler = DebugEvent;
			if (handler != null) handler(this, new DebugEventArgs() { Message = message });
		}

		/// <summary>Source data files of the transforms of the exchanged entities.</summary>
		protected IEnumerable<string> GetSourceDataFiles(Channel channel, IEnumerable<ExchangeEntity> entities)
		{
			// Adds one path per qualifying transform in entity order; duplicate paths are kept.
			List<string> files = new List<string>();
			foreach (Transform transform in GetTransforms(entities))
				files.Add(CombineFile(channel.Locations.SourceDataLocation, transform.SourceDataFile));
			return files;
		}

		/// <summary>Source data files of the transforms that are to be checked (CheckSourceDataFile).</summary>
		protected IEnumerable<string> GetSourceDataFilesWithCheckAttribute(Channel channel, IEnumerable<ExchangeEntity> entities)
		{
			List<string> files = new List<string>();
			foreach (Transform transform in GetTransforms(entities))
				if (transform.CheckSourceDataFile)
					files.Add(CombineFile(channel.Locations.SourceDataLocation, transform.SourceDataFile));
			return files;
		}

		/// <summary>Target data files of the routes of the exchanged entities.</summary>
		protected IEnumerable<string> GetTargetDataFiles(Channel channel, IEnumerable<ExchangeEntity> entities)
		{
			List<string> files = new List<string>();
			// Only enabled routes that name a target file and do not discard it are counted.
			// Routes with OutputToSourceData write into the source folder instead of the target
			// folder.
			foreach (Transform transform in GetTransforms(entities))
				foreach (Route route in transform.Routes)
					if (route.IsEnable && !route.DiscardTargetDataFile && !string.IsNullOrEmpty(route.TargetDataFile))
						files.Add(CombineFile(route.OutputToSourceData ? channel.Locations.SourceDataLocation : channel.Locations.TargetDataLocation, route.TargetDataFile));
			return files;
		}

		private static IEnumerable<Transform> GetTransforms(IEnumerable<ExchangeEntity> entities)
		{
			foreach (ExchangeEntity entity in entities)
			{
				if (entity.Mode == Mode.None) continue;
				foreach (Transform transform in entity.TransferElements)
					if (transform.IsEnable && !(transform is TransformElement) && !string.IsNullOrEmpty(transform.SourceDataFile))
						yield return transform;
			}
		}

		private static string CombineFile(string path, string file)
		{
			// A name containing ':' is taken as already absolute, for example 'C:\data\a.xml', and
			// used as it is. Any other name is combined with the folder, and a null folder leaves
			// the bare name.
			return file.Contains(":") ? file : Path.Combine(path ?? string.Empty, file);
		}

		/// <summary>
		/// SelectMethod, Exists, FilesMustExist: every file exists. UpdateMethod: none is left.
		/// </summary>
		protected virtual bool CheckFiles(CheckFilesMethod method, IEnumerable<string> files)
		{
			foreach (string file in files)
			{
				bool exists = File.Exists(file);
				// Stops at the first file that fails the check and logs a warning with the method
				// and the path. An empty list passes.
				if (method == CheckFilesMethod.UpdateMethod ? exists : !exists)
				{
					Log.LogManager.DataProviderMessage(Log.MessageType.Warning, string.Format("CheckFiles {0}: {1}", method, file));
					return false;
				}
			}
			return true;
		}
	}
}
