/*
 * Reacts to a change of the active language by offering to save unsaved instance changes and then
 * reloading the settings and the main page; Refresh does nothing.
 */
namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
using BusinessLayer;
using GUI.Dialogs;

using System.Data;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;

using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReferenceCAConnect;

using IO = System.IO;
public class MethodInvoker
    : ModuleMethodInvoker
    {
        public void Refresh()
        {
        }

        public void ActiveLanguageChanged(Quaretix.InShop.BusinessLayer.Language language)
        {
            if (InstanceInfo.Instance != null)
            {
                // Nothing is asked when the instance has no unsaved changes; the dialog texts come
                // from the language manager by number.
                if(InstanceInfo.Instance.Changed)
                    if (StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), InstanceInfo.Infrastructure.LanguageManager.GetString(2642),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        InstanceInfo.Instance.Save();
                // Runs whether the user answered Yes or No, and also when nothing had changed.
                InstanceInfo.Instance.LoadSettings();
                InstanceInfo.Instance.LoadMainPage();
            }
        }

    }
}
