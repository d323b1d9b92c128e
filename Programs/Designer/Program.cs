using System;
using System.Threading;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainForm mainForm = new MainForm();
            // An error raised in a window event (e.g. an agenda's Load) is shown and logged as the
            // module manager does an agenda's error; the Designer stays open.
            Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e) { mainForm.ShowError(e.Exception); };
            Application.Run(mainForm);
        }
    }
}
