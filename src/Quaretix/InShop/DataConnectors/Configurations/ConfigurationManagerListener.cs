/*
 * Saves a configuration back to its own path when a data connector run ends, acting as a listener
 * attached to the connector. The begin handler does nothing. Completion saves only when the run
 * reports it completed, while failure saves every time. Both save only if a configuration with a
 * non-empty path was supplied.
 */
using Quaretix.InShop.DataConnectors;

namespace Quaretix.InShop.DataConnectors.Configurations
{
  internal class ConfigurationManagerListener: IDataConnectorListener
  {
    private Configuration actualConfiguration;

    internal ConfigurationManagerListener(Configuration configuration)
    {
      actualConfiguration = configuration;
    }

    #region IDataConnectorListener Members

    public void ExecuteBeginHandler(object sender, ExecutedBeginEventArgs e)
    {

    }
    public void ExecuteCompletedHandler(object sender, ExecutedCompletedEventArgs e)
    {
      if (e.IsExecuteCompleted)
      {
        if (actualConfiguration != null && !string.IsNullOrEmpty(actualConfiguration.Path))
          ConfigurationManager.Save(actualConfiguration, actualConfiguration.Path);
      }
    }
    public void ExecuteFailedHandler(object sender, ExecutedFailEventArgs e)
    {
      if (actualConfiguration != null && !string.IsNullOrEmpty(actualConfiguration.Path))
        ConfigurationManager.Save(actualConfiguration, actualConfiguration.Path);
    }

    #endregion
  }
}
