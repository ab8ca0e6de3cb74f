/*
 * Lets only one process run the main window at a time by taking a named system mutex at startup; a
 * second launch shows an error box and exits. The process that gets the mutex passes an optional
 * file name to the main window, runs the message loop, then releases the mutex.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzerExe;
using Velteto.BodeAnalyzerExe.Properties;
using Velteto.BodeLibrary;

namespace Velteto.BodeAnalyzerExe
{
    static class BodeMain
    {

        [STAThread]
        static void Main(string[] args)
        {
            Application.SetCompatibleTextRenderingDefault(false);
            bool singleInstaceMutexFlag;
            // Asking for initial ownership makes the out flag true only when this call created the
            // mutex, so any later launch sees false while the first is still running.
            using (Mutex singleInstaceMutex = new Mutex(true,"Velteto.Bode.Mutex.For.All.BodeDevice.Applications", out singleInstaceMutexFlag))
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                
                if (singleInstaceMutexFlag == true)
                {
                    Version localversion = assembly.GetName().Version;

                    string splashversion = Velteto.BodeAnalyzerExe.Properties.Resources.SplashVersion + " ";
                    splashversion += string.Format("{0:D}.{1:D2}", localversion.Major, localversion.Minor);
                    if (localversion.Minor == 1 && localversion.Build > 99)
                    {
                        splashversion += "a";
                    }

                    string filename = null;

                    if (args.Length > 0)
                    {
                        // Only the first argument is used; with no arguments the window gets null.
                        filename = args[0];
                    }

                    MainFrame mainframe = new MainFrame(filename);

                    // MainFrame shows the splash in its constructor and closes it in OnLoadMainForm.

                    Application.Run(mainframe);

                    // Release happens on the same thread that took ownership, after the message
                    // loop returns.
                    singleInstaceMutex.ReleaseMutex();

                }
                else
                {
                    MessageBox.Show(Velteto.BodeAnalyzerExe.Properties.Resources.MsgBoxStartUpError,
                        Velteto.BodeAnalyzerExe.Properties.Resources.MsgBoxCaptionError,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
        }
    }
}
