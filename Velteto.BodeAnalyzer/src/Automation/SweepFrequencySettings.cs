using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Bode100.Automation.Interfaces;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.BaseTest;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Measurement.Sweep.SweepTest;

namespace Velteto.BodeAnalyzer.Automation
{
  /// <summary>
  /// This class is for automation. It represents the settings/parameters of a frequency sweep measurement.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None),
  Guid ("246C4EA8-E783-4c52-8C09-FA91588B3DC9")]
  [ComVisible (true)]
  public class SweepFrequencySettings : AutoBase, IAutoFreqSweepSetting, IAutomationObject
	{

		#region Contructors

		/// <summary>
		/// This constructor prepare the class for access to the frequency sweep test settings of the passed in sweep test form.
		/// </summary>
		/// <param name="baseForm">The form whose settings/parameter will be accessed through this object</param>
		public SweepFrequencySettings(BaseTestForm baseForm)
		{
			// Any form other than formSweep leaves every field null, and later property access
			// then depends on CheckExistance or fails on the null form.
			if(baseForm is formSweep)
			{
				mSweepForm = baseForm as formSweep;
				mSettings = baseForm.Test.Settings as TestSettings;

				//Init propertydescriptors to access and modify settings indirectly
				if(mSettings != null)
				{
          // The settings are read and written through property descriptors so that the type
          // converters and attributes attached to each property take part in every change.
          PropertyDescriptorCollection pdc = mSettings.GetProperties();

          foreach (PropertyDescriptor pd in pdc)
          {
            // The lookup is by exact, case-sensitive property name; renaming the property on
            // TestSettings leaves the matching descriptor null.
            if (pd.Name == "StartFrequency")
            {
              mStartFreqPropDescriptor = pd;
              break;
            }
          }

          foreach (PropertyDescriptor pd in pdc)
          {
            if (pd.Name == "StopFrequency")
            {
              mStopFreqPropDescriptor = pd;
              break;
            }
          }

          foreach (PropertyDescriptor pd in pdc)
          {
            if (pd.Name == "ReferenceResistance")
            {
              mReferenceResistancePropDescriptor = pd;
              break;
            }
          }

          foreach (PropertyDescriptor pd in pdc)
          {
            if (pd.Name == "FrequencyCount")
            {
              mNumberOfPointsPropDescriptor = pd;
              break;
            }
          }

					// These early returns skip nothing after them; a missing descriptor stays
					// null, and the matching property accessor then fails on first use.
					if(mStartFreqPropDescriptor == null) return;
					if(mStopFreqPropDescriptor == null) return;
					if(mReferenceResistancePropDescriptor == null) return;
					if(mNumberOfPointsPropDescriptor == null) return;
				
				}
			}
		}//constructor

		#endregion


		#region Properties

		/// <summary>
		/// This property corresponds to the 'Measurement Type' parameter of the frequency response measurement.
		/// </summary>
		public MeasurementMode MeasurementType
		{
			get
			{
				CheckExistance(mSettings);
				// The mode is read from the first trace of the results rather than from the
				// settings, so the results must hold at least one trace.
				return	(mSweepForm.Test.Results as TestResults).Trace[0].MeasurementMode;
			}
			set
			{
				// Only the four listed modes change the form; any other value is silently ignored.
				MeasurementMode mm = (MeasurementMode) value;

				switch (mm)
				{
					case MeasurementMode.Gain:
						mSweepForm.SelectGainOnly();
						break;
					case MeasurementMode.Impedance:
						mSweepForm.SelectImpedanceOnly();
						break;
					case MeasurementMode.Admittance:
						mSweepForm.SelectAdmittanceOnly();
						break;
					case MeasurementMode.Reflection:
						mSweepForm.SelectReflectionOnly();
						break;
					default :
						break;
				}
			}
		}//end of MeasurementType


		/// <summary>
		/// This property corresponds to the 'Start Frequency' parameter of the frequency sweep measurement.
		/// </summary>
		public double StartFrequency
		{
			get
			{
				CheckExistance(mSettings);
				return (double) mStartFreqPropDescriptor.GetValue(mSettings);
			}
			set
			{
				CheckExistance( mSettings );
				// The value goes through its string form and the property's converter so that the
				// same conversion and checks as a typed-in edit apply.
				TypeDescriptorContext tdc = new TypeDescriptorContext(mStartFreqPropDescriptor);
				try
				{
					object propValue = mStartFreqPropDescriptor.Converter.ConvertFromString(tdc, value.ToString());
					mStartFreqPropDescriptor.SetValue(mSettings, propValue);
				}
				catch (System.FormatException fe)
				{
					// Rethrowing with "throw fe" resets the stack trace to this line.
					throw fe;
				}
			}
		}//end of StartFrequency


		/// <summary>
		/// This property corresponds to the 'Stop Frequency' parameter of the frequency sweep measurement.
		/// </summary>
		public double StopFrequency
		{
			get
			{
				CheckExistance( mSettings );
				return (double) mStopFreqPropDescriptor.GetValue(mSettings);
			}
			set
			{
				CheckExistance( mSettings );
				TypeDescriptorContext tdc = new TypeDescriptorContext(mStopFreqPropDescriptor);
				try
				{
					object propValue = mStopFreqPropDescriptor.Converter.ConvertFromString(tdc, value.ToString());
					mStopFreqPropDescriptor.SetValue(mSettings, propValue);
				}
				catch (System.FormatException fe)
				{
					throw fe;
				}
			}
		}//end of StopFrequency


		/// <summary>
		/// This property corresponds to the 'Sweep Mode' parameter of the frequency sweep measurement.
		/// </summary>
		public SweepMode SweepMode
		{
			get
			{
				CheckExistance( mSettings );
        return mSettings.SweepMode;
			}
			set
			{
				CheckExistance( mSettings );
				// SweepMode has no descriptor and is assigned directly, so it skips the converter
				// path the other settings take.
				mSettings.SweepMode = (SweepMode) value;
			}
		}//end of SweepMode


		/// <summary>
		/// This property corresponds to the 'Number Of Points' parameter of the frequency sweep measurement.
		/// </summary>
		public int NumberOfPoints
		{
			get
			{
				CheckExistance( mSettings );
				// The cast expects the descriptor to return a boxed int; any other boxed type
				// throws InvalidCastException.
				return (int) mNumberOfPointsPropDescriptor.GetValue(mSettings);
			}
			set
			{
				CheckExistance( mSettings );
				TypeDescriptorContext tdc = new TypeDescriptorContext(mNumberOfPointsPropDescriptor);
				try
				{
					object propValue = mNumberOfPointsPropDescriptor.Converter.ConvertFromString(tdc, value.ToString());
					mNumberOfPointsPropDescriptor.SetValue(mSettings, propValue);
				}
				catch (System.FormatException fe)
				{
					throw fe;
				}
			}	
		}//end of NumberOfPoints


		/// <summary>
		/// This property corresponds to the 'Reference Resistance' parameter of the frequency sweep measurement.
		/// </summary>
		public double ReferenceResistance
		{
			get
			{
				CheckExistance( mSettings );
				return (double) mReferenceResistancePropDescriptor.GetValue(mSettings);
			}
			set
			{
				CheckExistance( mSettings );
				TypeDescriptorContext tdc = new TypeDescriptorContext(mReferenceResistancePropDescriptor);
				try
				{
					object propValue = mReferenceResistancePropDescriptor.Converter.ConvertFromString(tdc, value.ToString());
					mReferenceResistancePropDescriptor.SetValue(mSettings, propValue);
				}
				catch (System.FormatException fe)
				{
					throw fe;
				}
			}
		}//end of ReferenceResistance


    #endregion


    #region IAutoFreqSweepSetting Members

    /// <summary>
    /// This object never exposes an automated object and always returns null.
    /// </summary>
    public IAutomatedObject AutomatedObject
    {
      get
      {
        return null;
      }
    }

    public void Detach()
    {
      //Do nothing
    }

    #endregion


		//Members
		private formSweep						mSweepForm;
		private TestSettings				mSettings;
		private PropertyDescriptor	mStartFreqPropDescriptor;
		private PropertyDescriptor	mStopFreqPropDescriptor;
		private PropertyDescriptor	mNumberOfPointsPropDescriptor;
		private PropertyDescriptor	mReferenceResistancePropDescriptor;

  }//end of class
}//namespace
