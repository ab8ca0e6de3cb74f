/*
 * Base control for the blocks of a hardware diagram. Each element may bind to one property of a
 * described object, holds named input and output connection points placed along its four sides,
 * and carries an active or inactive status that sets its drawing colour. Outputs name a target
 * element and input; UpdateStatus follows these links to push status from start elements (those
 * without inputs) down the chain. Three sweep flags exclude one another and gate UseShapedLevel,
 * while subclasses override UpdateValue, OnPaint and Element_Click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;


namespace Velteto.BodeAnalyzer.HWConfig
{
  public abstract class HWBaseElement : UserControl
  {
    protected Dictionary<string, ConnectionPointOUT> mOutputs;
    protected Dictionary<string, ConnectionPointIN> mInputs;
    /// <summary>
    /// Each connection id is listed on the side it was added to, and its place in that list gives
    /// its slot in ReassignConnectionPositions.
    /// </summary>
    protected List<string> mConLeft, mConRight, mConTop, mConBottom;
    protected bool mElementStatus;
    protected System.ComponentModel.Container components = null;

    protected Graphics mElementGraphicRef;
    protected Size mElementSize;
    private bool mIsSweep;
    private bool mIsSweepExternalCoupler;
    private bool mIsSweepImpAdapters;
    private Boolean mUseShapedLevel;
    /// <summary>
    /// Stays true until the first input is added; the panel starts status propagation only from
    /// elements where it is still true.
    /// </summary>
    private Boolean mStartElement;


    protected PropertyDescriptor mPropDescriptor;
    protected ICustomTypeDescriptor mObject;

    protected Color mColor;
    protected Brush mBrush;
    protected Pen mPen;
    protected Font mFont;

    protected ResourceManager mRm;

    public HWBaseElement(ICustomTypeDescriptor obj, string property,string resourceKey)
    {
      // GetResoureText runs before any other field is set and creates mRm on first use.
      Text = GetResoureText(resourceKey);
      mObject = obj;
      mFont = new Font("Arial", 8f);

      mStartElement = true;

      // With no object, as for a purely graphic element, the property lookup is skipped and setup
      // continues.
      if(mObject != null)
      {
        PropertyDescriptorCollection props = mObject.GetProperties();

        foreach (PropertyDescriptor prop in props)
        {
          if (prop.Name == property)
          {
            mPropDescriptor = prop;
            break;
          }
        }

        // If the named property is not found, the constructor stops here. The connection
        // dictionaries, side lists, status, pen and click handler stay unset, and UpdateStatus and
        // ReassignConnectionPositions return early on those null fields.
        if(mPropDescriptor == null)
          return;
      }

      mOutputs = new Dictionary<string, ConnectionPointOUT>();
      mInputs = new Dictionary<string, ConnectionPointIN>();

      mConLeft = new List<string>();
      mConRight = new List<string>();
      mConTop = new List<string>();
      mConBottom = new List<string>();

      // mElementStatus starts false, so setting true here counts as a change and gives mColor,
      // mPen and mBrush the active colour.
      ElementStatus = true;

      TabStop = false;
      AutoScaleMode = AutoScaleMode.None;

      // Subclasses react to clicks by overriding Element_Click; the base version does nothing.
      Click += Element_Click;
    }

    public string GetResoureText(string resourceKey)
    {
       if (mRm == null)
        {
            mRm = new ResourceManager("Velteto.BodeAnalyzer.HWConfig.HWConfigRes", GetType().Assembly);
        }

          // A null key reads the "empty" entry of the resource set instead.
          if (resourceKey == null)
          {
            return mRm.GetString("empty");
          }

        return mRm.GetString(resourceKey);
      
    }

    public bool IsSweep
    {
      get
      {
        return mIsSweep;
      }

      // Setting any of the three sweep flags true clears the other two; setting one false leaves
      // the others alone. The nested setters receive false, so they do not call back.
      set
      {
        mIsSweep = value;
        if(mIsSweep)
        {
          IsSweepExternalCoupler = false;
          IsSweepImpAdapters = false;
        }
      }
    }

    public bool IsSweepExternalCoupler
    {
      get
      {
        return mIsSweepExternalCoupler;
      }

      set
      {
        mIsSweepExternalCoupler = value;
        if(mIsSweepExternalCoupler)
        {
          IsSweep = false;
          IsSweepImpAdapters = false;
        }
      }
    }

    public bool IsSweepImpAdapters
    {
      get
      {
        return mIsSweepImpAdapters;
      }

      set
      {
        mIsSweepImpAdapters = value;
        if(mIsSweepImpAdapters)
        {
          IsSweep = false;
          IsSweepExternalCoupler = false;
        }
      }
    }

    public bool UseShapedLevel
    {
        get
        {
            return mUseShapedLevel;
        }

        set
        {
            // The value is kept only while a sweep flag is set and is forced to false otherwise,
            // so callers must set the sweep flags first.
            if (mIsSweep || mIsSweepExternalCoupler || mIsSweepImpAdapters)
            {
                mUseShapedLevel = value;
            }
            else
            {
                mUseShapedLevel = false;
            }
        }
    }

    public virtual void UpdateValue()
    {
      // Control.Update repaints any invalidated area at once; subclasses read their property first
      // and then call this.
      Update();
    }

    public virtual void UpdateStatus()
    {
      if(mInputs == null)
        return;

      // An element with inputs is active when any of its inputs is active. Elements without inputs
      // keep the status they already have.
      if(mInputs.Count > 0)    // Start-element has always zero inputs
      {
        bool state = false;
        foreach (ConnectionPointIN c in mInputs.Values)
        {
          state = state | c.ConPntState;
        }
        ElementStatus = state;
      }

      // Each output copies the status to its connection point, its connector, the target input and
      // the target element, then recurses into the target. One call from a start element therefore
      // reaches every element downstream. Connectors must already exist; the panel's InitConfig
      // assigns them.
      foreach (ConnectionPointOUT outputCP in Outputs.Values)
      {
        outputCP.ConPntState = ElementStatus;
        outputCP.Connector.Status = ElementStatus;
        outputCP.TargetInputState = ElementStatus;
        outputCP.Target.ElementStatus = ElementStatus;
        outputCP.Target.UpdateStatus();
      }
    }

    public static Color ActiveColor
    { get{ return SystemColors.ControlText; }  }

    public static Color InActiveColor
    { get{ return SystemColors.GrayText; } }


    public virtual void Element_Click(Object sender,EventArgs e)
    {}

    protected override Size DefaultSize
    {
      get
      {
        return new Size(300, 300);
      }
    }

    public virtual void ReassignConnectionPositions()
    {
      if(mConLeft == null)
        return;

      // Left Side
      for(int i=0; i < mConLeft.Count; i++)
      {
        // Connections on a side are spread evenly. With height 70 and two left connections, the
        // step is 70 / 3 = 23 by integer division, giving y values of Location.Y + 23 and
        // Location.Y + 46 in the parent's coordinates.
        int locy = (this.Location.Y + ((i + 1) * (this.Size.Height / (mConLeft.Count + 1))));
        if (mInputs.ContainsKey(mConLeft[i]))
        {
          mInputs[mConLeft[i]].PositionY = locy;
          mInputs[mConLeft[i]].PositionX = this.Location.X;
        }
        if (mOutputs.ContainsKey(mConLeft[i]))
        {
          mOutputs[mConLeft[i]].PositionY = locy;
          mOutputs[mConLeft[i]].PositionX = this.Location.X;
        }
      }

      // Right Side
      for(int i=0; i < mConRight.Count; i++)
      {
        int locy = (this.Location.Y + ((i+1) * (this.Size.Height / (mConRight.Count + 1))));
        if(mInputs.ContainsKey(mConRight[i]))
        {
          mInputs[mConRight[i]].PositionY = locy;
          // Right-side points sit on the right edge at Location.X + Width; top and bottom points
          // use the same spacing along the width.
          mInputs[mConRight[i]].PositionX = this.Location.X + this.Size.Width;
        }
        if(mOutputs.ContainsKey(mConRight[i]))
        {
          mOutputs[mConRight[i]].PositionY = locy;
          mOutputs[mConRight[i]].PositionX = this.Location.X + this.Size.Width;
        }
      }

      // Top Side
      for(int i=0; i < mConTop.Count; i++)
      {
        int locx = (this.Location.X + ((i + 1) * (this.Size.Width / (mConTop.Count + 1))));
        if(mInputs.ContainsKey(mConTop[i]))
        {
          mInputs[mConTop[i]].PositionY = this.Location.Y;
          mInputs[mConTop[i]].PositionX = locx;
        }
        if(mOutputs.ContainsKey(mConTop[i]))
        {
          mOutputs[mConTop[i]].PositionY = this.Location.Y;
          mOutputs[mConTop[i]].PositionX = locx;
        }
      }

      // Bottom Side
      for(int i = 0; i < mConBottom.Count; i++)
      {
        int locx = (this.Location.X + ((i + 1) * (this.Size.Width / (mConBottom.Count + 1))));
        if(mInputs.ContainsKey(mConBottom[i]))
        {
          mInputs[mConBottom[i]].PositionY = this.Location.Y + this.Size.Height;
          mInputs[mConBottom[i]].PositionX = locx;
        }
        if (mOutputs.ContainsKey(mConBottom[i]))
        {
          mOutputs[mConBottom[i]].PositionY = this.Location.Y + this.Size.Height;
          mOutputs[mConBottom[i]].PositionX = locx;
        }
      }
    }

    private void UpdateLocationLists(ConnectorLocation location, string id)
    {
      switch (location)
      {
          case ConnectorLocation.left:
          {
            mConLeft.Add(id);
            break;
          }
          case ConnectorLocation.right:
          {
            mConRight.Add(id);
            break;
          }
          case ConnectorLocation.top:
          {
            mConTop.Add(id);
            break;
          }
          case ConnectorLocation.bottom:
          {
            mConBottom.Add(id);
            break;
          }
      }
    }

    /// <summary>
    /// Adding any input means this element is no longer a start element. Ids must be unique in
    /// mInputs, because Dictionary.Add throws on a repeat.
    /// </summary>
    public void AddInput(string id, ConnectorLocation connloc)
    {
      ConnectionPointIN newinput = new ConnectionPointIN(id);
      newinput.ConnectorLocation = connloc;
      UpdateLocationLists(connloc, id);
      mInputs.Add(id, newinput);

      mStartElement = false;

      ReassignConnectionPositions();
    }

    /// <summary>
    /// The output stores its target element and input id so UpdateStatus and the panel's connectors
    /// can follow the link. Every add recomputes all connection positions.
    /// </summary>
    public virtual void AddOutput(string id, ConnectorLocation connloc,
                                  HWBaseElement targetelement, string targetinputid)
    {
      ConnectionPointOUT newoutput = new ConnectionPointOUT(id, targetelement, targetinputid);
      newoutput.ConnectorLocation = connloc;
      UpdateLocationLists(connloc, id);
      mOutputs.Add(id, newoutput);

      ReassignConnectionPositions();
    }


    public ConnectionPointIN GetInput(string id)
    {
      return mInputs[id];
    }

    public ConnectionPointOUT GetOutput(string id)
    {
      return mOutputs[id];
    }

    public bool ElementStatus
    {
      get
      {
        return mElementStatus;
      }

      set
      {
        // The colour changes only when the status changes, but the pen and brush are rebuilt on
        // every set.
        if (mElementStatus != value)
        {
          if (value)
          {
            mColor = ActiveColor;
          }
          else
          {
            mColor = InActiveColor;
          }
        }

          mBrush = new SolidBrush(mColor);
          mPen = new Pen(mColor, 1.0f);

        mElementStatus = value;
      }

    }

    public virtual Dictionary<string, ConnectionPointOUT> Outputs
    {
      get { return mOutputs; }
      set { mOutputs = value; }
    }

    public Dictionary<string, ConnectionPointIN> Inputs
    {
      get { return mInputs; }
      set { mInputs = value; }
    }

    /// <summary>
    /// Read-only; it becomes false only through AddInput.
    /// </summary>
    public bool StartElement
    {
      get
      {
        return mStartElement;
      }

    }

  }
}
