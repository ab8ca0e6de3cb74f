/*
 * Holds the two channel wrappers of one device setup for COM clients, with 1-based indexing over a
 * CollectionBase list. AutoCollectionBase gives collection classes built on CollectionBase the
 * same existence guard that AutoBase gives other wrappers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.BodeCommon.Attributes;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Device;

namespace Velteto.BodeAnalyzer.Automation
{
	/// <summary>
	/// AutoCollection collection base class
	/// </summary>
	[Serializable]
    [ComVisible(false)]
	public abstract class AutoCollectionBase : System.Collections.CollectionBase
    {
        /// <summary>
        /// Throws the same "not connected" exception as AutoBase when the reference is null.
        /// </summary>
        protected void CheckExistance(object obj)
        {
            if (obj == null)
            {
                Exception e = new Exception("Automation object not connected any more.");
                throw e;
            }
        }
    }

    [ComVisible(true)]
    [Guid("C84CAFE6-C745-4b64-9B7F-3F3B92CCC2DD")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ChannelCollection : AutoCollectionBase, Automation.IAutoChannels
    {
        #region construction
        /// <summary>
        /// Both channels share the same setup. Channel 1 is stored at list position 0 and channel 2
        /// at position 1.
        /// </summary>
        public ChannelCollection(IDeviceSetup manager)
		{
            this.List.Add(new Channel(manager, 1));
            this.List.Add(new Channel(manager, 2));
		}
		#endregion

		#region properties
        /// <summary>
        /// Standard indexer property. Please note that this collection is 1 (and not 0) bases.
        /// </summary>
        public IAutoChannel this[int Index]
        {
            get
            {
                // Index 1 gives channel 1 and index 2 gives channel 2. Any other index fails in
                // the underlying list.
                return (IAutoChannel)List[Index-1];
            }
        }
        #endregion

        #region public methods
        public int IndexOf(object item)
        {
            // Adds one to the list position, so channel 1 gives 1, and an item not in the list
            // gives 0 because the list returns -1.
            return List.IndexOf(item) + 1;
        }
        
        public bool Contains(object item)
        {
            return List.Contains(item);
        }
        #endregion
    }
}
