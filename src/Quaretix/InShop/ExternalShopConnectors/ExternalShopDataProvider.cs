/*
 * Implements a select-only process data provider that stages an external shop's customer, order
 * and product files into the channel's source data location and checks that they exist. Select
 * clears that location and copies or downloads each configured source to a fixed XML file name
 * through a shared FileDownloader. CheckFiles then resolves wildcard names, and Select reports the
 * outcome through OnSelectFailed and OnSelectCompleted. Update and AnalyzeUpdateResult throw
 * DataProviderException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.Utils;
using Quaretix.InShop.DataConnectors.Exceptions;
using System.IO;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.ExternalShopConnectors
{
	class ExternalShopDataProvider : ProcessDataProvider
	{
		/// <summary>
		/// Creates a new instance of <see cref="ExternalShopDataProvider"/>.
		/// </summary>
		/// <param name="configuration">Configuration.</param>
		/// <param name="relationDatabase">Relation database.</param>
		public ExternalShopDataProvider(Configuration configuration, IRelationDatabase relationDatabase)
			: base(configuration, relationDatabase)
		{ }


		public override void Select(Channel channel)
		{
			// Stays Ended unless every step succeeds, so after a failure OnSelectFailed is raised
			// and completion is still reported with Ended.
			States state = States.Ended;

			try
			{
				// Clearing first stops files left from an earlier run from passing the existence
				// check.
				channel.Locations.SourceDataLocation.TryClear();

				IEnumerable<string> sourceDataFiles;

				if (Configuration.PreferenceWraper.ImportDataFromFiles)
				{
					CopyFiles(channel.Locations);
				}
				else
				{
					throw new DataProviderException("ImportDataFromFiles is not turned on!");
				}

				sourceDataFiles = GetSourceDataFiles(channel, channel.Entites);

				bool filesOk = CheckFiles(CheckFilesMethod.FilesMustExist, sourceDataFiles);

				if (!filesOk)
					throw new DataProviderException("ExternalShopConnector nemá k dispozici požadované datové soubory.");

				CheckFilesFormat(sourceDataFiles, channel);

				state = AnalyzeSelectResult(channel);

			}
			catch (Exception ex)
			{
				OnSelectFailed(new EventArgs<Exception>(ex));
			}
			OnSelectCompleted(new EventArgs<States>(state));
		}

		private void CheckFilesFormat(IEnumerable<string> sourceFiles, Channel channel)
		{
		}

		protected void CopyFiles(Locations loc)
		{
			var fd = new FileDownloader();
			// Each source is optional, and an empty path skips that file.
			if (!string.IsNullOrEmpty(loc.SourceFileCustomerData))
			{
				CopyFile(loc.SourceFileCustomerData, Path.Combine(loc.SourceDataLocation.Trim(), "Adresar.xml"), fd);
			}

			if (!string.IsNullOrEmpty(loc.SourceFileOrderData))
			{
				CopyFile(loc.SourceFileOrderData, Path.Combine(loc.SourceDataLocation.Trim(), "Objednavky.xml"), fd);
			}

			if (!string.IsNullOrEmpty(loc.SourceFileProductData))
			{
				CopyFile(loc.SourceFileProductData, Path.Combine(loc.SourceDataLocation.Trim(), "Zasoby.xml"), fd);
			}

			// Blocks until all downloads queued on the shared downloader finish, before Select
			// checks the files.
			fd.WaitingForAllDownloaded();
		}

		protected void CopyFile(string from, string to, FileDownloader fd)
		{
			if (File.Exists(from))
			{
				File.Copy(from, to, true);
			}
			else
			{

				if (!from.ToLower().StartsWith(@"http:\\") && !from.ToLower().StartsWith("http://") && !from.ToLower().StartsWith("https://"))
				{
					from = @"http://" + from;
				}


				Uri uriResult;
				if (Uri.TryCreate(from, UriKind.Absolute, out uriResult) && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps))
				{
					string file = fd.Download(from, Path.GetDirectoryName(to));
					// Waits at once so the downloaded file exists before it is copied to its fixed
					// name.
					fd.WaitingForAllDownloaded();
					if (!File.Exists(file)) { throw new Exception(string.Format("File '{0}' is unavailable!", from)); }

					File.Copy(file, to, true);
				}
				else throw new Exception(string.Format("File '{0}' is unavailable!", from));
			}
		}

		public override void Update(Channel channel)
		{
			throw new DataProviderException("Update is not supported!");
		}

		protected override States AnalyzeSelectResult(Channel channel)
		{
			return States.Ok;
		}

		protected override States AnalyzeUpdateResult(Channel channel)
		{
			throw new DataProviderException("AnalyzeUpdateResult is not supported!");
		}


		protected override bool CheckFiles(CheckFilesMethod method, IEnumerable<string> files)
		{
			List<string> realFiles = new List<string>();
			foreach (string file in files)
			{
				// A wildcard is resolved only in the last backslash-separated segment, and only
				// the first match is passed on. For dir\*.xml, the directory is dir and the
				// pattern is *.xml.
				if (file.Contains("*"))
				{
					int lastSlash = file.LastIndexOf('\\');
					string directory = file.Substring(0, lastSlash);
					string patern = file.Substring(lastSlash + 1);

					var fileInfo = new DirectoryInfo(directory).GetFiles(patern);

					// With no match the method returns at once, without checking the remaining
					// files. It returns false when files must exist and true for any other method.
					if (fileInfo.Length == 0) return method == CheckFilesMethod.FilesMustExist ? false : true;

					realFiles.Add(fileInfo[0].FullName);
				}
				else
				{
					realFiles.Add(file);
				}
			}
			return base.CheckFiles(method, realFiles);
		}
	}
}
