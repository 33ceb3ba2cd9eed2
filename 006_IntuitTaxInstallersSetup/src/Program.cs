using System;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    static class Program
    {
        /// <summary>
        /// The installer: ApplicationController does the whole run (see ApplicationUtils for the switches).
        /// </summary>
        [STAThread]
        static int Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                new ApplicationController();
                return 0;
            }
            catch (Exception e)
            {
                // already logged and shown by the controller
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
