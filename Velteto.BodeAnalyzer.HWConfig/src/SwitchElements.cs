/*
 * A two-way switch element for the hardware diagram, bound to an enum property of a settings
 * object. Each enum name is mapped by AddSwitchOutput to one output connection point. UpdateValue
 * and clicks mark the output for the current position as connected and the output for the other
 * position as disconnected, recording both ids in a SwitchOutputLayer held by SwitchOutputLayers.
 * A click toggles between the first two enum names and writes the result back to the object.
 * UpdateStatus then pushes the on/off state through the connected output to the downstream
 * elements.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.HWConfig
{
    /// <summary>
    /// One set of switch positions: the current position text plus the ids of the connected output
    /// (ActiveID) and the disconnected one (NonActiveID).
    /// </summary>
    public class SwitchOutputLayer
    {
        string mCurrentSwitchPos;
        bool mEnabled;
        
        string mActiveID;
        string mNonActiveID;

        public string ActiveID 
        {
           get
           {
               return mActiveID;
           }
           set
           {
               mActiveID = value;
           }
        }
        public string NonActiveID
        {
            get
            {
                return mNonActiveID;
            }
            set
            {
                mNonActiveID = value;
            }
        }

        /// <summary>
        /// Only ActiveID counts; an id equal to NonActiveID and an unknown id both give false.
        /// </summary>
        public bool GetConPntState(string id)
        {            
            if (id == this.mActiveID)
                return true;
            else
                return false;            
        }

        public SwitchOutputLayer(string currentSwitchPos)
        {
            mCurrentSwitchPos = currentSwitchPos;
            mEnabled = true;
        }

        public SwitchOutputLayer(string currentSwitchPos, bool enabled)
        {
            mCurrentSwitchPos = currentSwitchPos;
            mEnabled = enabled;
        }

        public string CurrentSwitchPos
        {
            get
            {
                return mCurrentSwitchPos;
            }
            set
            {
                mCurrentSwitchPos = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return mEnabled;
            }
            set
            {
                mEnabled = value;
            }
        }
    }

    /// <summary>
    /// Holds the layers by index from 0; HWSwitchCH mostly reads and writes layer 0.
    /// </summary>
    public class SwitchOutputLayers
    {
        int mNumLayers;
        List<SwitchOutputLayer> mSwitchLayers;
        int mActiveLayer;

        public SwitchOutputLayers(int numLayers)
        {
            mSwitchLayers = new List<SwitchOutputLayer>(2);
            for (int i = 0; i < numLayers; i++)
            {
                mSwitchLayers.Add(new SwitchOutputLayer(""));
            }
            mNumLayers = numLayers;
            mActiveLayer = 0;
        }

        public int NumLayers
        {
            get
            {
                return mNumLayers;
            }
            set
            {
                mNumLayers = value;
            }
        }

        public int ActiveLayer
        {
            get
            {
                return mActiveLayer;
            }
            set
            {
                mActiveLayer = value;
            }
        }

        /// <summary>
        /// Indices past the end give null instead of throwing, while a negative index still reaches
        /// the List and throws.
        /// </summary>
        public SwitchOutputLayer this[int index]
        {
            get
            {
                if (index > mSwitchLayers.Count-1)
                {
                    return null;
                }
                else
                    return mSwitchLayers[index];
            }
            // When index is at or beyond the constructor's layer count, a blank layer is appended
            // first, so an index equal to the current count becomes a new layer. mNumLayers itself
            // is not changed.
            set
            {
                if (index >= mNumLayers)
                {
                    mSwitchLayers.Add(new SwitchOutputLayer(""));
                }
                mSwitchLayers[index] = value;
            }
        }
    }

    public class HWSwitchCH : HWBaseElement
    {
        /// <summary>
        /// Maps an enum name (switch position) to the id of the output it connects.
        /// </summary>
        Dictionary<string, string> mSwitchedOutputs;
        SwitchOutputLayers mSwitchLayers;
        int mNumberLayers;
        /// <summary>
        /// Set through ActiveLayer and used by CurrentSwitchPos, UpdateValue and OnPaint;
        /// Element_Click and AddSwitchOutput use OutputLayers.ActiveLayer instead, a separate
        /// value.
        /// </summary>
        int mActiveLayer;

        string[] mSwitchStates;        

        public HWSwitchCH(ICustomTypeDescriptor obj, string property)
            : base(obj, property, null)
        {
            mSwitchedOutputs = new Dictionary<string, string>();
            mSwitchLayers = new SwitchOutputLayers(1);
            this.Name = property;
            this.Size = new Size(80, 30);

            // Requires an enum property type, since Enum.GetNames throws otherwise; the names are
            // sorted by their underlying values, and only the first two are toggled between.
            mSwitchStates = Enum.GetNames(this.mPropDescriptor.PropertyType);
            // Runs before any output is registered: it records the current position in layer 0,
            // and with the map still empty it skips the output updates.
            this.UpdateValue();
        }

        public HWSwitchCH(ICustomTypeDescriptor obj, string property, int layers)
            : base(obj, property, null)
        {
            mSwitchedOutputs = new Dictionary<string, string>();
            mSwitchLayers = new SwitchOutputLayers(layers);
            this.Name = property;
            this.Size = new Size(80, 30);

            mSwitchStates = Enum.GetNames(this.mPropDescriptor.PropertyType);
            this.UpdateValue();
        }

        public SwitchOutputLayers OutputLayers
        {
            get
            {
                return mSwitchLayers;
            }
        }

        public int NumberOfLayers
        {
            get
            {
                return mNumberLayers;
            }
            set
            {
                mNumberLayers = value;
            }
        }

        /// <summary>
        /// Returns an empty string when no output was registered for that position.
        /// </summary>
        public string GetSwitchedOutput(string name)
        {
            string ret = string.Empty;
            if (mSwitchedOutputs.ContainsKey(name))
            {
                ret = mSwitchedOutputs[name];
            }
            return ret;
        }

        public string CurrentSwitchPos
        {
            get
            {
                return mSwitchLayers[mActiveLayer].CurrentSwitchPos;
            }
        }

        /// <summary>
        /// Adds a normal output, then maps switchState to its id, so registering the same state
        /// twice throws from Dictionary.Add. Example: names A and B with the property holding B.
        /// Adding o1 for A marks o1 disconnected and sets NonActiveID = o1; adding o2 for B sets
        /// ActiveID = o2.
        /// </summary>
        public void AddSwitchOutput(string id, ConnectorLocation connloc, 
                                    HWBaseElement targetelement, string targetinputid, string switchState)
        {
            this.AddOutput(id, connloc, targetelement, targetinputid);
            mSwitchedOutputs.Add(switchState, id);

            mSwitchLayers.ActiveLayer = 0;
            // update layers based on Switch's state
            if (switchState != mSwitchLayers[0].CurrentSwitchPos)
            {
                mOutputs[id].ConPntState = false;
                mSwitchLayers[0].NonActiveID = id;
            }
            else
            {
                mSwitchLayers[0].ActiveID = id;
            }
        }

        /// <summary>
        /// Writes the property text into layer 0 but reads the position from layer mActiveLayer;
        /// with mActiveLayer 0 these are the same. When the position has an output, that output is
        /// marked connected and the output of the other of the first two names disconnected. A
        /// position matching neither name marks the first name's output disconnected.
        /// </summary>
        public override void UpdateValue()
        {
            if (mPropDescriptor != null)
            {
                TypeDescriptorContext context = new TypeDescriptorContext(mPropDescriptor);
                string strVal = mPropDescriptor.Converter.ConvertToString(context, mPropDescriptor.GetValue(mObject));
                mSwitchLayers[0].CurrentSwitchPos = strVal;

                string CurrentSwitchStat = mSwitchLayers[mActiveLayer].CurrentSwitchPos;

                // update layers accordingly
                if (mSwitchedOutputs.ContainsKey(CurrentSwitchStat))
                {
                    mOutputs[mSwitchedOutputs[CurrentSwitchStat]].ConPntState = true;
                    mSwitchLayers[mActiveLayer].ActiveID = mSwitchedOutputs[CurrentSwitchStat];
                    // non active layer select if any
                    if (CurrentSwitchStat == mSwitchStates[0])
                    {
                        mOutputs[mSwitchedOutputs[mSwitchStates[1]]].ConPntState = false;
                        mSwitchLayers[mActiveLayer].NonActiveID = mSwitchedOutputs[mSwitchStates[1]];
                    }
                    else
                    {
                        mOutputs[mSwitchedOutputs[mSwitchStates[0]]].ConPntState = false;
                        mSwitchLayers[mActiveLayer].NonActiveID = mSwitchedOutputs[mSwitchStates[0]];
                    }
                }
            }
            base.UpdateValue();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;

            int w2 = this.Width / 2;
            int left = 10;            
            
            // A dashed 40-pixel box centred horizontally over the full height marks the switch
            // body.
            System.Drawing.Rectangle srect = new Rectangle(w2 - 20, 0, 40, this.Height-1);
            if (this.Enabled)
                e.Graphics.FillRectangle(SystemBrushes.Window, srect);
            else
                e.Graphics.FillRectangle(SystemBrushes.Control, srect);
            mPen.DashStyle = DashStyle.Dash;
            e.Graphics.DrawRectangle(mPen, srect);
            // mPen is shared with the other drawing, so the dash style is set back to solid at
            // once.
            mPen.DashStyle = DashStyle.Solid;

            // Dots at the top edge for each input; left ends at the last input's x, or 10 with no
            // inputs, and becomes the lever's top end.
            foreach (ConnectionPointIN i in mInputs.Values)
            {
                Point p = i.Position;
                left = p.X - this.Location.X;
                g.FillEllipse(mBrush, left - 2, 0, 4, 4);
            }

            foreach (ConnectionPointOUT o in this.Outputs.Values)
            {
                // Output dots sit 5 pixels above each output's panel y, converted to control
                // coordinates.
                g.FillEllipse(mBrush, o.Position.X - this.Location.X - 2, o.Position.Y - this.Location.Y - 5, 4, 4);
            }

            // The lever runs from the connected output's x near the bottom edge up to the input
            // point; an output must be registered for the current position.
            Point po = mOutputs[mSwitchedOutputs[this.mSwitchLayers[this.mActiveLayer].CurrentSwitchPos]].Position;
            g.DrawLine(mPen, po.X - this.Location.X, this.Height-4, left, 0);


        }

        /// <summary>
        /// On the first enum name the switch moves to the second, and from any other position it
        /// moves to the first. The connection flags and layer ids swap to match, and the new name
        /// is converted through the property's converter and written to the object. UpdateStatus
        /// pushes the result downstream before the parent repaints.
        /// </summary>
        public override void Element_Click(object sender, EventArgs e)
        {
            int ActiveLayer = mSwitchLayers.ActiveLayer;
            

            if (this.mSwitchLayers[ActiveLayer].CurrentSwitchPos == mSwitchStates[0])
            {
                this.mSwitchLayers[ActiveLayer].CurrentSwitchPos = mSwitchStates[1];
                this.mOutputs[mSwitchedOutputs[mSwitchStates[1]]].ConPntState = true;
                this.mSwitchLayers[ActiveLayer].ActiveID = mSwitchedOutputs[mSwitchStates[1]];
                this.mOutputs[mSwitchedOutputs[mSwitchStates[0]]].ConPntState = false;
                this.mSwitchLayers[ActiveLayer].NonActiveID = mSwitchedOutputs[mSwitchStates[0]];
            }
            else
            {
                this.mSwitchLayers[ActiveLayer].CurrentSwitchPos = mSwitchStates[0];
                this.mOutputs[mSwitchedOutputs[mSwitchStates[1]]].ConPntState = false;
                this.mSwitchLayers[ActiveLayer].NonActiveID = mSwitchedOutputs[mSwitchStates[1]];
                this.mOutputs[mSwitchedOutputs[mSwitchStates[0]]].ConPntState = true;
                this.mSwitchLayers[ActiveLayer].ActiveID = mSwitchedOutputs[mSwitchStates[0]];
            }
            object objVal = mPropDescriptor.Converter.ConvertFrom(this.mSwitchLayers[ActiveLayer].CurrentSwitchPos);
            this.mPropDescriptor.SetValue(this.mObject, objVal);
            UpdateStatus();
            this.Parent.Invalidate();
        }

        public override Dictionary<string, ConnectionPointOUT> Outputs 
        {
            get 
            {
                return mOutputs;
            }
            set 
            {
                mOutputs = value;
            }
        }

        /// <summary>
        /// The element is on if any input is on; with no inputs, ElementStatus keeps the value set
        /// elsewhere. Each output, its connector and its target are cleared first, so a path that
        /// was live before the switch moved goes dead. They are set again only for the connected
        /// output while the element is on. Each target then runs its own UpdateStatus, so the
        /// change cascades along the chain.
        /// </summary>
        public override void UpdateStatus()
        {
            if (mInputs.Count > 0)
            {
                bool stat = false;
                foreach (ConnectionPointIN i in mInputs.Values)
                {
                    stat |= i.ConPntState;
                }
                this.ElementStatus = stat;
            }

            foreach (ConnectionPointOUT o in this.Outputs.Values)
            {
                // initialize to false every time
                o.Connector.Status = false;
                o.TargetInputState = false;
                o.Target.ElementStatus = false;

                if ((o.ConPntState == true) && (this.ElementStatus == true))
                {
                    o.Connector.Status = true;
                    o.TargetInputState = true;
                    o.Target.ElementStatus = true;
                }
                o.Target.UpdateStatus();
            }
        }

        public int ActiveLayer 
        { 
            get
            {
                return mActiveLayer;
            }
            set
            {
                mActiveLayer = value;
            }
        }
    }
}
