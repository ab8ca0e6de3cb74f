using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Velteto.BFC;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.UI;

namespace Velteto.BodeAnalyzer.Measurement
{
	/// <summary>
	/// This is the base class that Bode window forms requiring the Bode to measure can derive than to provide a base set of
	/// functionality.  This class provides functions to globally update chart symbols as well as to comment the trace.
    /// Classes inheriting from this class are for example the Calibration and Measurement forms.
	/// </summary>
	public class BaseTestForm : Form, ITestForm, IAutomatedObject, ICustomXMLSerializable
    {
        public delegate void TraceStateChangedDelegate(object sender, int traceIdx, bool enabled);
        public event TraceStateChangedDelegate OnTraceStateChanged;

        public event EventHandler RichTextBoxTextChanged;

        /// <summary>
        /// A boolean array storing the overload state for each channel for the
        /// test.  The value is true if the channel has overloaded.
        /// </summary>
        protected bool[] traceOverload;

        protected ITest mTest;
		protected BodeApplication mApp;


        /// <summary>
        /// Leaves mApp, mTest and traceOverload unset. Any member that reads them fails on a form
        /// built this way.
        /// </summary>
        public BaseTestForm()
        {
            // only required for designer
        }

        /// <summary>
        /// The test id parameter is not stored, and mTest stays unset here. Until a derived class
        /// assigns mTest, TestID returns -1 and SupportingCursorCalculations throws.
        /// </summary>
        public BaseTestForm(int testId, BodeApplication app)
		{
            this.mApp = app;

            // Index 0 is channel 1 and index 1 is channel 2. The overload handlers and
            // GetOverloadText index this array directly. A form built with the parameterless
            // constructor leaves it null, and those members then throw.
            this.traceOverload = new bool[2];
            this.traceOverload[0] = false;
            this.traceOverload[1] = false;

			// Taking the count before this form is added gives a zero-based index. The first form
			// gets 0, and a document that already holds three forms gives the new one 3.
			mCalIdx = app.Document.TestForms.Count;
        }

        /// <summary>
        /// This function is required by every derived class
        /// </summary>
        public virtual void MergeAnnotations()
        {
        }

        /// <summary>
        /// This function is required by every derived class
        /// </summary>
        public virtual void StartUpdater()
        {
        }
       
        /// <summary>
        /// This function is required by every derived class
        /// </summary>
        public virtual void StopUpdater()
        {
        }

        /// <summary>
        /// This function is required by every derived class
        /// </summary>
        public virtual void RefreshChart()
        {
        }

        /// <summary>
        /// Raises the RichTextBoxTextChanged event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected virtual void OnRichTextBoxTextChanged(EventArgs e)
        {
            // Copy the delegate to a local first, so a handler removed on another thread between
            // the null check and the call cannot cause a null reference.
            EventHandler handler = RichTextBoxTextChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

		/// <summary>
		/// There is no null check, unlike TestID, so this may only be read once mTest has been
		/// assigned.
		/// </summary>
		public bool SupportingCursorCalculations { get { return mTest.SupportsCursorCalcualtions; } }

		public int TestID
		{
			// -1 marks a form that has no test yet.
			get { return mTest != null ? mTest.TestID : -1; }
		}

        /// <summary>
        /// virtual function that can be overridden by child classes if the
        /// the initial chart characteristcs need to performed.
        /// </summary>
        public virtual void InitChartFirstTime()
        {
        }

        /// <summary>
        /// virtual function that is called when the Reset All button is
        /// pressed.  This method can be overriden by the child classes
        /// in order to delete/reset the comment annotations.
        /// </summary>
        public virtual void ResetCommentAnnotations()
        {
        }

        /// <summary>
        /// Indicates to the system which graphing engine to use.
        /// </summary>
        public virtual Velteto.Chart.ChartConstantsEnums.ChartRenderEngine RenderingEngine
        {
            // Derived forms must override both accessors. Reading or setting this on the base
            // class throws.
            get { throw new NotImplementedException("RenderingEngine"); }
            set { throw new NotImplementedException("RenderingEngine"); }
        }

        /// <summary>
        /// This property holds toggle information that determines if the
        /// enhanced chart edit and clipboard operations are active.
        /// </summary>
        public virtual bool EnhancedChartOptions
        {
            // Derived forms must override both accessors. Reading or setting this on the base
            // class throws.
            get { throw new NotImplementedException("EnhancedChartOptions"); }
            set { throw new NotImplementedException("EnhancedChartOptions"); }
        }

        /// <summary>
        /// This property holds toggle informationn that determines if the
        /// current applications clipboard operation will set the data
        /// series line type to something easier to view when pasting into
        /// powerpoint or word.
        /// </summary>
        public virtual bool ChartClipboardChangeLineType
        {
            // The exception text names a different member than this property, so the message alone
            // does not identify which property was called.
            get { throw new NotImplementedException("ChartClipboardGridlineColor"); }
            set { throw new NotImplementedException("ChartClipboardGridlineColor"); }
        }

        /// <summary>
        /// This property holds the bool value of the user's selection on the Options Dialog on
        /// the chart definitions page.  This value, if true, allows the use of the color codes to
        /// change the comment mid-line in order to have different color text.
        /// </summary>
        public virtual bool MultipleFontComment { get { throw new NotImplementedException("MultipleFontComment"); } }

        /// <summary>
        /// This property provides access to the current test.
        /// </summary>
        public ITest Test
        {
            get { return mTest; }
        }

        /// <summary>
        /// This property provides access to the mApp variable.
        /// </summary>
        public BodeApplication Application
        {
            get { return mApp; }
        }

        /// <summary>
        /// 	Property to indicate whether the form should be opened / closed
        ///     in non-interactive automation mode. No message boxes
        ///     will pop up for example when deleting currently activated diagram.
        /// </summary>
        public bool InitForAutomation
        {
            get { return mInitForAutomation; }
        }

        /// <summary>
        /// This method is used to reset the measurement and re-init the form.
        /// </summary>
		public virtual void InitForm()
        {
        }

		/// <summary>
		///     Function for closing and re-initializing the form in automation
		///     mode. Behaves exactly like normal automation-init except that it
		///     doesn't recreate the form object and it doesn't call
		///     "InitFormAutomation()" more than once.
		///
		///     Invoked from "Document.NewMeasurement()" only.
		/// </summary>
        public virtual void InitFormAutomation()
        {
            // The flag is set here and never cleared in this class. It therefore stays true for
            // the rest of the form's life once automation init has run.
            this.mInitForAutomation = true;
        }

        /// <summary>
        /// This method supports the Automation.  This method is called after
        /// the InitForm method when defined.
        /// </summary>
        public virtual void InitFormOnNew()
        {
        }

        /// <summary>
        /// This method is used to init the measurement panel.
        /// </summary>
		public virtual void InitPanel(int traceIndex=-1)
        {
        }

        /// <summary>
        /// This method is used to update fields on the panel.
        /// </summary>
		public virtual void UpdatePanel()
        {
        }

        /// <summary>
        /// This method is used to update the comment field.
        /// </summary>
        public virtual void UpdateCommentField()
        {
        }

        /// <summary>
        /// This method returns the current font details based off of the 
        /// current position/selection of the current cursor
        /// </summary>
        /// <returns>The current font details.</returns>
        public virtual Font GetFontDetails()
        {
            // Null means no font details are available. Callers must handle null when a derived
            // form does not override this.
            return null;
        }

        /// <summary>
        /// This method applies the requested change to the active editbox.
        /// </summary>
        /// <param name="fs">The desired font style.</param>
        /// <param name="add">A flag that tracks if the font style is to be added.</param>
        public virtual void ChangeFontStyle(FontStyle fs, bool add)
        {
        }

        /// <summary>
        /// This method applies the requested change to the active editbox.
        /// </summary>
        /// <param name="fontFamily">The name of the desired font.</param>
        public virtual void ChangeFont(string fontFamily)
        {
        }

        /// <summary>
        /// This method applies the requested change to the active editbox.
        /// </summary>
        /// <param name="fontSize">The desired font size.</param>
        public virtual void ChangeFontSize(float fontSize)
        {
        }

        /// <summary>
        /// This method applies the requested change to the active editbox.
        /// </summary>
        /// <param name="newColor">The desired font color.</param>
        public virtual void ChangeFontColor(Color newColor)
        {
        }

        /// <summary>
        /// This method forces the focus to the commentbox.
        /// </summary>
        public virtual void SelectHRTB()
        {
        }

        /// <summary>
        /// This property allows access to the panel object for calling the
        /// focus function.
        /// </summary>
        public virtual Panel Panel
        {
            // The base class has no panel, so callers get null unless a derived form overrides
            // this.
            get { return null; }
        }

        /// <summary>
        /// This method immediately updates the panel.
        /// </summary>
        public virtual void ImmediatelyUpdatePanel()
        {
            // The base class just forwards to UpdatePanel. Derived forms can override either
            // method independently.
            this.UpdatePanel();
        }

        /// <summary>
        /// This property holds the name of the current test.
        /// </summary>
        public virtual string TestName
        {
            // Null unless overridden.
            get { return null; }
        }

        /// <summary>
        /// This property holds the resource key name of the current test in
        /// 	case the test name needs to be localized.
        /// </summary>
        public virtual string TestNameKey
        {
            get { return null; }
        }

        /// <summary>
        /// This is the (mostly redundant) number of this test form within the
        /// 	same measurement type.
        /// </summary>
		public int CalIdx
		{
			get { return mCalIdx; }
		}

	    public virtual void InitOptimizer(){}
        public virtual void InitOptimizer(int traceNumber) { }

        /// <summary>
        /// This Function signals the main frame parent form to update the properties grid
        /// </summary>
        public void UpdatePropertyGrid()
        {
          // The "is" test already rejects null, so the explicit null check does not change the
          // result.
          if ((Owner != null) && (Owner is MainFrame))
            (Owner as MainFrame).UpdateSelectedPropertyGrid();
        }

        /// <summary>
        /// This method updates the UI if intiated from the Measurement Window.
        /// </summary>
        /// <param name="bInit">This flagged value indicates if the init method is called.</param>
        public virtual void ImmediatelyUpdateUI(bool bInit)
        {
            // Initialization must come before the panel update so the update reads the freshly
            // initialized values.
            if (bInit) this.InitPanel();
            this.ImmediatelyUpdatePanel();
        }

        /// <summary>
        /// This method is used change the measurement mode of the BaseTest when using the MeterTest form. 
        /// </summary>
        /// <param name="traceNumber">The trace number whose mode is to be changed.</param>
        /// <param name="mode">The mode to which the trace should be changed.</param>
        public virtual void ChangeMeasurementMode(int traceNumber, BaseTest.MeasurementMode mode)
        {
        }

        /// <summary>
        /// This method is used to call specific measuring functionality associated to the Autolock of TrackingGenerator and PowerMeter
        /// </summary>
        /// <returns>True in case of success.</returns>
        public virtual bool MeasuringAllowed()
        {
            // Measuring is allowed by default. Derived forms override this to block it.
            return true;
        }

        protected void OnCH1Overload(double overloadValue)
        {
            // Values above 1.0 count as overload, so exactly 1.0 does not. The flag is overwritten
            // on every call, which clears it as soon as a value at or below 1.0 arrives.
            this.traceOverload[0] = (overloadValue > 1.0);
        }

        protected void FireOnTraceStateChanged(object sender, int traceIdx, bool enabled)
        {
            // The event field is read twice here. If the last handler is removed between the check
            // and the call, the call can fail. OnRichTextBoxTextChanged copies to a local first to
            // avoid this.
            if (OnTraceStateChanged != null)
            {
                OnTraceStateChanged(sender, traceIdx, enabled);
            }
        }

        protected void OnCH2Overload(double overloadValue)
        {
            // Same rule as channel 1: strictly above 1.0 sets the flag, and any later value at or
            // below 1.0 clears it.
            this.traceOverload[1] = (overloadValue > 1.0);
        }

        /// <summary>
        /// Returns a string depending on which trace or traces overload flags have
        /// been set.
        /// </summary>
        protected string GetOverloadText()
        {
            // Start from an empty string so callers can show the result directly and get blank
            // text when nothing is overloaded.
            string outText = "";

            // The result depends only on the two flags. Neither set gives an empty string. Channel
            // 1 alone gives "OVERLOAD CH 1", both give "OVERLOAD CH 1+2", and channel 2 alone
            // gives "OVERLOAD CH 2".
            if (this.traceOverload[0] || this.traceOverload[1])
            {
                outText = "OVERLOAD";
                if (this.traceOverload[0])
                {
                    outText += " CH 1";
                    // The "+2" suffix is only appended inside the channel 1 branch, so the
                    // combined text always starts with "CH 1".
                    if (this.traceOverload[1])
                        outText += "+2";
                }
                else
                {
                    outText += " CH 2";
                }
            }
            return outText;
        }

        /// <summary>
        /// This method is a common interface to initalize and update the UI for different Test Forms
        /// </summary>
        /// <param name="bInit">Flag to indicate if the tab should be initialized with new values from device or not.</param>
        public virtual void UpdateUI(bool bInit)
        {
            // Same order as ImmediatelyUpdateUI: initialize first when asked, then always refresh
            // the panel.
            if (bInit)
                InitPanel();
            UpdatePanel();
        }

        #region Automation

        private IAutomationObject mAutomationTestForm;

        protected bool mInitForAutomation;

        /// <summary>
        ///     Identifies the test form in the hardware settings list in ".bxd" document.
        /// </summary>
        protected int mCalIdx;

        /// <summary>
        ///     Returns the automation object of the current test form.
        /// </summary>
        public IAutomationObject AutomationObject
        {
            get
            {
                // The automation object is created lazily on first access and then reused. After
                // DetachAutomation, the next access builds a fresh one.
                if (mAutomationTestForm == null)
                    mAutomationTestForm = new Automation.Measurement(this);

                return mAutomationTestForm;
            }
        }

        /// <summary>
        ///     Method for detaching the automation object from the event handler
        ///     and then destroying it.
        /// </summary>
        public void DetachAutomation()
        {
            if (mAutomationTestForm != null)
            {
                // Detach before dropping the reference so the old object stops receiving events. A
                // second call does nothing because the field is then null.
                mAutomationTestForm.Detach();
                mAutomationTestForm = null;
            }
        }

        /// <summary>
        ///     Virtual method to initialize the unwrapped textboxes with the corresponding setting from the bode-application instance and
        ///     to define the according events for the textboxes.
        ///
        ///     After this method is called (on the initialization of the BaseTestForm) this function writes the information from the
        ///     Appication-Layer to the Controls. Because of this always add the event for controls (events are just added to the
        ///     textboxes in this function) after the initialization.
        /// </summary>
        public virtual void InitUnwrappedTextboxesFromSettings()
        {
        }

        #endregion

        #region ICustomXMLSerializable Members

        protected void WriteXMLStart(XmlWriter writer)
        {
            // Every call must be paired with WriteXMLEnd, so the element that ReadXMLStart expects
            // is properly closed.
            writer.WriteStartElement(Constants.xmlTestUISettings);
        }

        protected void WriteXMLEnd(XmlWriter writer)
        {
            // Closes whichever element is currently open on the writer. Any nested elements must
            // be closed before this call.
            writer.WriteEndElement();
        }

        protected void ReadXMLStart(XmlReader reader)
        {
            // Only checks that the reader is at the expected start element and does not consume
            // it. On a mismatch the message is the resource text with the expected element name
            // appended.
            if (!reader.IsStartElement(Constants.xmlTestUISettings))
                throw new XmlException(Properties.Resources.ExceptionXMLWrongStartElement + Constants.xmlTestUISettings);
        }

        /// <summary>
        /// Writing the TestUISettings which contains chart text boxs content, trace title textbox content and each textbox's font
        /// </summary>
        /// <param name="writer">The XML writer</param>
        public virtual void WriteToXML(XmlWriter writer)
        {
            // The base class provides no serialization. Derived forms that are saved must override
            // this, or saving throws.
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Loading Measurement from Configuration
        /// </summary>
        /// <param name="reader">Measurement to be loaded</param>
        public virtual void LoadFromXML(XmlReader reader)
        {
            // Loading throws unless a derived form overrides this.
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Write Current Calibration from Configuration
        /// </summary>
        public virtual void WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Load Current Calibration from Configuration
        /// </summary>
        public virtual void LoadCalibrationFromXML(XmlWriter writer, CalibrationType type)
        {
            // This takes a writer rather than a reader, matching the signature of the write
            // method.
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region Export image

        public virtual string[] getChartAsRtfString(ref int style)
        {
            // Image export throws on a form that does not override this.
            throw new Exception("The method or operation is not implemented.");
        }

        public virtual int getNumberOfCharts()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

        #region Export Data
        public virtual string[] CollectMeasurementData()
        {
            // Data export throws on a form that does not override this.
            throw new Exception("The method or operation is not implemented.");
        }
        public virtual string[] getEquivalentCircuitImpData()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public virtual string[] getEquivalentCircuitAdmData()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public virtual string[] getCursorAsString()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
