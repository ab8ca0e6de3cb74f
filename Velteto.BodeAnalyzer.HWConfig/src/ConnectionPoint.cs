/*
 * Models the named connection points that hardware elements expose. Each point keeps an ID fixed
 * at construction, a drawing position, a side and an on/off state. An output point also holds the
 * element and input ID it leads to. It looks up that target input through the element's GetInput
 * on every access, so the target's position and state are never cached here. An output can carry
 * the connector drawn for it, which starts as null until a caller assigns one.
 */
using System.Drawing;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.HWConfig
{
    public abstract class ConnectionPointBase
    {
        private ConnectorLocation mConLoc;
        private string mId;
        private Point mPosition;

        private bool mConPntState;

        public ConnectionPointBase(string id)
        {
            mId = id;
            // New points start on the right side and in the active state until a caller changes
            // them.
            mConLoc = ConnectorLocation.right;
            mConPntState = true;
        }

        public ConnectorLocation ConnectorLocation
        { 
            get { return mConLoc; }
            set { mConLoc = value; }
        }

        public Point Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }

        public int PositionX
        {
            get { return mPosition.X; }
            // mPosition is a struct field, so setting X here changes the stored point. Setting X
            // on the value returned by the Position property would only change a copy.
            set { mPosition.X = value; }
        }

        public int PositionY
        {
            get { return mPosition.Y; }
            set { mPosition.Y = value; }
        }

        public string ID
        {
            get { return mId; }
        }


        public virtual bool ConPntState
        {
            get { return mConPntState; }
            set { mConPntState = value; }
        }

    }

    public class ConnectionPointOUT : ConnectionPointBase
    {
        private HWBaseElement mTargetElement;
        private string mTargetInputId;
        private HWConnector mConnector;

        public ConnectionPointOUT(string id, HWBaseElement target, string targetId)
            : base(id)
        {
            mTargetElement = target;
            mTargetInputId = targetId;
            mConnector = null;
        }

        public ConnectionPointOUT(string id, HWBaseElement target, string targetId, bool showSwitch)
            : base(id)
        {
            mTargetElement = target;
            mTargetInputId = targetId;
            mConnector = null;
        }

        public HWBaseElement Target
        {
            get { return mTargetElement; }
        }

        public Point TargetPosition
        {
            // Returns the position of the target element's input, looked up by ID on each read,
            // not this output's own position.
            get { return mTargetElement.GetInput(mTargetInputId).Position; }
        }

        public bool TargetInputState
        {
            get { return mTargetElement.GetInput(mTargetInputId).ConPntState; }
            // Reading or writing this acts on the target input's state; this output point's own
            // ConPntState is untouched.
            set { mTargetElement.GetInput(mTargetInputId).ConPntState = value; }
        }

        public string TargetInputId
        {
            get { return mTargetInputId; }
        }


        public HWConnector Connector
        {
            get { return mConnector; }
            set { mConnector = value; }
        }

        public override bool ConPntState
        {
            get { return base.ConPntState; }
            set { base.ConPntState = value; }
        }
    }

    /// <summary>
    /// Input points add nothing to the base; outputs refer to them by ID through their target
    /// element.
    /// </summary>
    public class ConnectionPointIN : ConnectionPointBase
    {
        public ConnectionPointIN(string id) : base(id) { }

    }

}
