using System;
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Top level interface to the application object model hierarchy.
    /// </summary>
    [Guid("8942315D-6B17-4d2e-A2AD-7B2C1A1B584F")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IAutoBodeApplication
    {
        /// <summary>
        /// Provides access to all of the business objects in an application.
        /// </summary>
        /// <value>Returns a reference to the IAutoDocument interface.</value>
        [DispId(1)]
        IAutoDocument Document { get; }

        /// <summary>
        /// Gets or sets the name of the application.
        /// </summary>
        /// <value>Returns a string value representing the name.</value>
        [DispId(2)]
        String Name { get; set; }

        /// <summary>
        /// Gets the version number of the application.
        /// </summary>
        /// <value>Returns a string value representing the version number.</value>
        [DispId(3)]
        String Version { get; }

        /// <summary>
        /// Exits the application.
        /// </summary>
        [DispId(4)]
        void Quit();
    }
}
