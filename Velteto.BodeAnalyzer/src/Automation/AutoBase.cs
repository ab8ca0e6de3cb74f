/*
 * Base class for the automation wrappers here, giving each of them one guard that rejects access
 * once its wrapped reference is gone.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeCommon.Attributes;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Measurement.Sweep;

namespace Velteto.BodeAnalyzer.Automation
{
    [ComVisible(false)]
    public abstract class AutoBase
    {
        protected AutoBase()
        {

        }

        /// <summary>
        /// Throws a plain Exception for a null reference. In the subclasses shown, the field
        /// becomes null after Detach or when null was passed to the constructor.
        /// </summary>
        protected void CheckExistance(object obj)
        {
            if (obj == null)
            {
                Exception ex = new Exception("Automation object not connected any more.");
                throw ex;
            }
        }

    }
}
