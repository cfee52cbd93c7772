using System;
using System.Windows.Forms;

namespace QCImportWizard
{
    static class Program
    {
        /// <summary>
        /// Starts the wizard; packages named on the command line are read by FrmWizard_Load.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmWizard());
        }
    }
}
