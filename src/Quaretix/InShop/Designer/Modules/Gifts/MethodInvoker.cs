using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.Gifts
{
    /// <summary>
    /// Its public methods are called by name through GiftsModule.InvokeMethod.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
        #region Methods

        /// <summary>
        /// Znovu naète zobrazované hodnoty
        /// </summary>
        public void Refresh()
        {
            // Does nothing when no control exists, for example after DisposingInstance.
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.LoadSettings();
        }


        /// <summary>
        /// Provede inicializaci pøed pøekrytím modulu jiným
        /// </summary>
        public void HidingModule()
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.SaveSettings(false);
        }
        #endregion
    }
}
