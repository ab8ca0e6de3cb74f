using System;
using System.Reflection;

namespace Bode.Controls
{
    /// <summary>
    /// Data of the running program, which the update check compares with the published versions.
    /// </summary>
    public static class AssemblyData
    {
        /// <summary>
        /// Version of the program (the entry assembly; this library's when there is none).
        /// </summary>
        public static Version Version
        {
            get { return (Assembly.GetEntryAssembly() ?? typeof(AssemblyData).Assembly).GetName().Version; }
        }
    }
}
