using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.LayoutModule
{
    /// <summary>
    /// Methods of the web texts module called by name through LayoutTextsModule.InvokeMethod.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// Opens a dialog with the texts of the text group with this external ID.
        /// </summary>
        public void EditGroup(string textGroup)
        {
            using (Form form = new Form())
            {
                form.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1130);
                form.Size = new Size(800, 600);
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowInTaskbar = false;
                form.MinimizeBox = false;
                TextGroupControl texts = new TextGroupControl(textGroup);
                texts.Dock = DockStyle.Fill;
                form.Controls.Add(texts);
                form.ShowDialog();
            }
        }
    }
}
