/*
 * Supplies a data provider that reports success for every operation without reading or writing the
 * channel. Select and update raise their completion events at once with a successful state, result
 * analysis returns success, and file checks always pass.
 */
using System;
using System.Collections.Generic;

using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.MoneyS5Connectors
{
	internal class MoneyS5DataProvider : ProcessDataProvider
	{
		#region Konstruktory
		/// <summary>
		/// Passes the configuration and relation database straight to the base provider and stores
		/// nothing of its own.
		/// </summary>
		public MoneyS5DataProvider(Configuration configuration, IRelationDatabase relationDatabase)
			: base(configuration, relationDatabase)
		{
		}
		#endregion

		#region DataProvider interface
        public override void Select(Channel channel)
        {
            OnSelectCompleted(new EventArgs<States>(States.Successful));
        }

        public override void Update(Channel channel)
        {
            OnUpdateCompleted(new EventArgs<States>(States.Successful));
        }

        protected override States AnalyzeSelectResult(Channel channel)
        {
            return States.Successful;
        }

        protected override States AnalyzeUpdateResult(Channel channel)
        {
            States state = States.Successful;

            return state;
        }

        /// <summary>
        /// Accepts any file list for either check method, including an empty or null one, because
        /// the files are never read.
        /// </summary>
        protected override bool CheckFiles(CheckFilesMethod method, IEnumerable<string> files)
        {
            return true;
        }
		#endregion
	}
}
