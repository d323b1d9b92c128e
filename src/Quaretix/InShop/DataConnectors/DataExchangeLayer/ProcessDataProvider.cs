/*
 * Starts the external application named by a binding's Address with one argument line built from
 * the binding's parameters, then blocks until that process exits. With a positive Timeout the wait
 * is bounded, and the process is killed and an exception raised when the time runs out. With a
 * Timeout of zero or less it waits with no limit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// Data provider that runs the application of the external system (Binding.Address) with the
	/// binding's parameters and waits for it (Binding.Timeout seconds, 0 = no limit).
	/// </summary>
	public abstract class ProcessDataProvider : DataProvider
	{
		protected ProcessDataProvider(Configuration configuration, IRelationDatabase relationDatabase)
			: base(configuration, relationDatabase)
		{
		}

		protected void CallApplication(Binding binding, IEnumerable<ExchangeEntity> entities)
		{
			if (binding == null || string.IsNullOrEmpty(binding.Address))
				throw new DataConnectorConfigurationException("Není nastavena cesta k aplikaci.");
			StringBuilder arguments = new StringBuilder();
			foreach (Parameter parameter in binding.Parameters)
			{
				// Each parameter gives Name followed directly by Value, with no separator between
				// them. For example, Name "/out:" and Value "C:\My Data" give /out:C:\My Data,
				// which contains a space and so is written as "/out:C:\My Data". A parameter whose
				// name and value are both null or empty adds nothing.
				string argument = (parameter.Name ?? string.Empty) + (parameter.Value ?? string.Empty);
				if (argument.Length == 0) continue;
				if (arguments.Length > 0) arguments.Append(' ');
				arguments.Append(argument.Contains(" ") ? "\"" + argument + "\"" : argument);
			}
			Log.LogManager.DataProviderMessage(Log.MessageType.Info, string.Format("CallApplication: {0}", binding.Address));
			using (Process process = Process.Start(new ProcessStartInfo(binding.Address, arguments.ToString()) { UseShellExecute = false }))
			{
				if (binding.Timeout > 0)
				{
					// Timeout is in seconds, so it is multiplied by 1000 for WaitForExit. For
					// example, 30 gives 30000 ms.
					if (!process.WaitForExit(binding.Timeout * 1000))
					{
						process.Kill();
						throw new DataProviderException(string.Format("Aplikace {0} nedoběhla do {1} s.", binding.Address, binding.Timeout));
					}
				}
				else
					process.WaitForExit();
			}
		}
	}
}
