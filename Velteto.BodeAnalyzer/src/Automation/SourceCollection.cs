/*
 * Offers a fixed pair of sources, for channels 1 and 2, with one-based lookup, and a single Level
 * shared by both. Level reads and writes the dBm level of the setup's current test and works only
 * when that test is a BaseTest.
 */
using System;
using System.Collections.Generic;

using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.UI.Attributes;
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Automation
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("E074EA0B-D8E1-4739-87E6-8D412D0D5C76")]
    public class SourceCollection : AutoCollectionBase, IAutoSources
    {
        private IDeviceSetup mSetup = null;

        public SourceCollection(IDeviceSetup setup)
        {
            mSetup = setup;
            // Insertion order sets the one-based index, so this[1] is channel 1 and this[2] is
            // channel 2. IndexOf returns 0 for an item not in the list.
            this.List.Add(new Source(setup, 1));
            this.List.Add(new Source(setup, 2));
        }

        #region IAutoSources Members

        public IAutoSource this[int Index]
        {
            get
            {
                return (IAutoSource)List[Index - 1];
            }
        }

        public int IndexOf(object item)
        {
            return base.List.IndexOf(item) + 1;
        }

        public bool Contains(object item)
        {
            return base.List.Contains(item);
        } 

        /// <summary>
        /// Reading throws when the current test is missing or is not a BaseTest, whereas writing
        /// does nothing in that case. A write equal to the current level is also skipped.
        /// </summary>
        public double Level
        {
            get 
            {
                CheckExistance(mSetup);
                if ((mSetup.Test != null) && (mSetup.Test is BaseTest))
                {
                    return (mSetup.Test as BaseTest).LevelSetup.LeveldBm;
                }
                else
                {
                    throw new Exception("Cannot bet level for test");
                }
            }
            set 
            {
                CheckExistance(mSetup);
                if ((mSetup.Test != null) && (mSetup.Test is BaseTest) && ((mSetup.Test as BaseTest).LevelSetup.LeveldBm != value))
                {
                    (mSetup.Test as BaseTest).LevelSetup.LeveldBm = value;
                }
            } 
        }

        #endregion
    }
}
