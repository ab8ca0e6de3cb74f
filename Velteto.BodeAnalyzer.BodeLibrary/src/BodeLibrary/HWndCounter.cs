/*
 * Counts the GDI and USER objects held by the current process and returns their sum, using two
 * GetGuiResources queries on the current process handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.BodeLibrary
{
    public class HWndCounter
    {
        /// <summary>
        /// The values are the uiFlags passed to GetGuiResources: 0 asks for GDI objects, 1 for USER
        /// objects.
        /// </summary>
        private enum ResourceType { Gdi = 0, User = 1 }
	    [DllImport("kernel32.dll")]
	    static extern IntPtr GetCurrentProcess();
	    [DllImport("User32")]
	    static extern uint GetGuiResources(IntPtr hProcess, uint uiFlags);

	    public static int GetWindowHandlesForCurrentProcess()
	    {
	        IntPtr currentProcHandle = GetCurrentProcess();
	        uint gdikResult = GetGuiResources(currentProcHandle, (uint)ResourceType.Gdi);
	        uint usercResult = GetGuiResources(currentProcHandle, (uint)ResourceType.User);

	        // The two counts are added as uint, then converted, so a sum above int.MaxValue makes
	        // Convert.ToInt32 throw.
	        return Convert.ToInt32(gdikResult + usercResult);
	    }
    }
}
