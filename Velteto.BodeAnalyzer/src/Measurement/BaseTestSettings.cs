/*
 * Holds the base settings object behind a test's property grid. Most properties read and write
 * straight through to the test's DeviceSettingsManager, skipping writes when the value is
 * unchanged. Round picks decimals from a property's Round and RoundDefault attributes.
 * GetProperties can hide the attenuator properties, and UpdatePropertiesMinMax narrows the Level
 * range to the calibration data. Level and MinMeasFrequency throw here and must be overridden.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.Report;
using Velteto.BodeAnalyzer.Helper;

using Velteto.BFC;

namespace Velteto.BodeAnalyzer.Measurement
{
    public class BaseTestSettings : BodeBaseSettings
    {
		#region Private Fields

		/// <summary>
		/// When true, GetProperties leaves out AttenuatorCH1 and AttenuatorCH2.
		/// </summary>
		protected bool mWithoutAttnuators;

        #endregion Private Fields

        #region Parameters
        /// <summary>
        /// Test whose DeviceSettingsManager backs most properties below.
        /// </summary>
        protected ITest mTest;

        #region Measurement-COMMAND

        /// <summary>
        /// Connection setup is stored only here and is never passed on to the device settings
        /// manager.
        /// </summary>
        protected ConnectionSetup mConnectionSetupSwitch;

        #endregion Measurement-COMMAND
        #endregion Parameters

		#region Constructor and Destructor

		public BaseTestSettings(ITest test, bool withoutAttnuators, string resourceTable)
			: base(null, resourceTable)
		{
			mTest = test;
			mWithoutAttnuators = withoutAttnuators; 

			mConnectionSetupSwitch = ConnectionSetup.Standard;
		}

		#endregion Constructor and Destructor

		#region Public Methods

        /// <summary>
        /// If the value lies between the round attribute's start and stop (either order), its
        /// digits are used; otherwise the RoundDefault value, else DecimalsNoAttributes. Example
        /// with start 0, stop 999.9999999, 1 digit and a default of 0: 123.46 becomes 123.5, while
        /// 1500.7 falls outside and becomes 1501.
        /// </summary>
        public double Round(double value, RoundAttribute roundAttribute, RoundDefaultAttribute roundDefaultAttribute, int DecimalsNoAttributes)
        {
            
            if (roundAttribute != null)
                {
                double StartValueLimit = (double)roundAttribute.StartValue;
                double StopValueLimit = (double)roundAttribute.StopValue;
                double minLimit = Math.Min(StartValueLimit, StopValueLimit);
                double maxLimit = Math.Max(StartValueLimit, StopValueLimit);
                if (minLimit <= value && value <=maxLimit)
                    {
                    return Math.Round(value, (int)roundAttribute.Digits);
                    }

                }
            if (roundDefaultAttribute != null)
                {
                return Math.Round(value, (int)roundDefaultAttribute.DefaultValue);
                }
            return Math.Round(value, DecimalsNoAttributes);

        }

        public double Round(double value, string propertyName, int DecimalsNoAttributes)
        {
            RoundAttribute roundAttribute=null;
            RoundDefaultAttribute roundDefaultAttribute = null;

            // Slot 0 is read as the RoundAttribute and slot 1 as the RoundDefaultAttribute; a
            // missing slot, a null slot or another type leaves that attribute null, so Round falls
            // back to the next rule.
            object[] Attributes = GetPropertyAttributes(propertyName, new Type[] {typeof(RoundAttribute), typeof(RoundDefaultAttribute)});

            if (Attributes != null)
                {
                if (Attributes.GetLength(0) > 0 && Attributes[0] != null)
                    roundAttribute = Attributes[0] as RoundAttribute;

                if (Attributes.GetLength(0) > 1 && Attributes[1] != null)
                    roundDefaultAttribute = Attributes[1] as RoundDefaultAttribute;
                }
            return Round(value, roundAttribute, roundDefaultAttribute, DecimalsNoAttributes);            
        }

        /// <summary>
        /// Override base implementation in order to remove attenuator settings from property collection.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties()
        {
            // A new collection is built without the two attenuator descriptors; all other
            // descriptors keep their order.
            if (mWithoutAttnuators)
            {
                PropertyDescriptorCollection pdc = base.GetProperties();
                PropertyDescriptorCollection wob_pdc = new PropertyDescriptorCollection(null);

                foreach (PropertyDescriptor pd in pdc)
                {
                    if (pd.Name == "AttenuatorCH1" || pd.Name == "AttenuatorCH2") continue;
                    wob_pdc.Add(pd);
                }
                return wob_pdc;
            }

            return base.GetProperties();
        }

        /// <summary>
        /// Sets the Range attribute of Level to the calibration power limits; derived classes call
        /// this first and then add their own limits.
        /// </summary>
        public virtual void UpdatePropertiesMinMax(CalibrationData calData)
		{
			// CONSTRAINTS AND INVARIANTS
			PropertyDescriptorCollection pdc = GetProperties();
			//LEVEL
			foreach (PropertyDescriptor pd in pdc)
			{
				if (pd.Name == "Level")
				{
					// Changes the attribute object held by the descriptor, so the grid's range
					// check uses the new limits.
					RangeAttribute at = pd.Attributes[typeof(RangeAttribute)] as RangeAttribute;
					at.Maximum = calData.Pmax;
					at.Minimum = calData.Pmin;
				}
			}
		}
		#endregion Public Methods

        #region write Settings XML
        /// <summary>
        /// WriteXMLStart and WriteXMLEnd wrap derived settings in the test-settings element that
        /// the loaders check for.
        /// </summary>
        protected void WriteXMLStart(XmlWriter writer)
        {
            writer.WriteStartElement(Constants.xmlTestSettings);
        }

        protected void WriteXMLEnd(XmlWriter writer)
        {
            writer.WriteEndElement();
        }
        #endregion write Settings XML

        #region Properties

        #region Measurement-START
        [TypeConverter(typeof(BandwidthEnumConverter))]
		[Order(3)]
        [XmlIgnore]
        public Bandwidth ReceiverBandwidth
		{
			get { return mTest.DeviceSettingsManager.ReceiverBandwidth; }
			set
			{
				// An equal value returns early, so the device settings manager is written only on
				// a real change.
				if (mTest.DeviceSettingsManager.ReceiverBandwidth == value)
					return;

				mTest.DeviceSettingsManager.ReceiverBandwidth = value;
			}
		}
		#endregion Measurement-START

        #region Virtual
		/// <summary>
		/// Level of the output signal.
		/// </summary>
        public virtual double Level
		{
			// Both accessors throw; settings classes that show a level must override this
			// property.
			get {throw new NotImplementedException("Level"); }
			set {throw new NotImplementedException("Level"); }
		}
        /// <summary>
        /// Receiver attenuator for channel 1.
        /// </summary>
        [Order(1)]
		[TypeConverter(typeof(AttenuatorEnumConverter))]
        [XmlIgnore]
		public virtual Attenuator AttenuatorCH1
		{
			get { return mTest.DeviceSettingsManager.AttenuatorCH1; }
			set
			{
				if (mTest.DeviceSettingsManager.AttenuatorCH1 == value)
					return;

				mTest.DeviceSettingsManager.AttenuatorCH1 = value;
			}
		}

		/// <summary>
		/// Receiver attenuator for channel 2.
		/// </summary>
		[Order(2)]
		[TypeConverter(typeof(AttenuatorEnumConverter))]
		[XmlIgnore]
		public virtual Attenuator AttenuatorCH2
		{
			get { return mTest.DeviceSettingsManager.AttenuatorCH2; }
			set
			{
				if (mTest.DeviceSettingsManager.AttenuatorCH2 == value)
					return;

				mTest.DeviceSettingsManager.AttenuatorCH2 = value;
			}
		}
		#endregion



        #region Measurement-COMMAND

		[TypeConverter(typeof(ConnectionSetupEnumConverter))]
		[XmlIgnore]
        public ConnectionSetup ConnectionSetupSwitch
        {
            get { return mConnectionSetupSwitch; }
            set { mConnectionSetupSwitch = value; }
        }



		[TypeConverter(typeof(ImpedanceSwitchEnumConverter))]
		[XmlIgnore]
		public ImpedanceSwitch ImpedanceSwitchCH1
		{
			get { return mTest.DeviceSettingsManager.ImpedanceSwitchCH1; }
			set
			{
				if (mTest.DeviceSettingsManager.ImpedanceSwitchCH1 == value)
					return;
				mTest.DeviceSettingsManager.ImpedanceSwitchCH1 = value;
			}
		}

		[TypeConverter(typeof(ImpedanceSwitchEnumConverter))]
		[XmlIgnore]
		public ImpedanceSwitch ImpedanceSwitchCH2
		{
			get { return mTest.DeviceSettingsManager.ImpedanceSwitchCH2; }
			set
			{
				if (mTest.DeviceSettingsManager.ImpedanceSwitchCH2 == value)
					return; mTest.DeviceSettingsManager.ImpedanceSwitchCH2 = value;
			}
		}

		#endregion Measurement-COMMAND

        #region Virtual
        public virtual double MinMeasFrequency
        {
            // Throws unless a derived class overrides it, as the single-frequency settings do.
            get{ throw new NotImplementedException("MinMeasFrequency"); }
        }

        #endregion Virtual

		#endregion Properties
    }
}
