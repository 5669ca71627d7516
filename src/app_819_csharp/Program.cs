using System;
using System.Windows.Forms;
using System.Threading;

namespace app_819_csharp
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Use a unique name for the Mutex to prevent multiple instances
            using (Mutex mutex = new Mutex(false, "Global\\s819application1234567890"))
            {
                // A zero timeout makes WaitOne return at once. It returns false when another
                // process already owns this named mutex, and the "Global\\" prefix makes that name
                // visible across user sessions.
                if (!mutex.WaitOne(0, false))
                {
                    MessageBox.Show("819 application instance already running.");
                    return;
                }

                // The mutex stays owned while the form runs. It is disposed only after
                // Application.Run returns, so a second copy is refused for the whole run.
                Application.Run(new Form1());
            }
        }
    }
}
