// Stand-in for PerpetuumSoft.Reporting.Windows.Forms (outside report library): the viewer's named
// actions, which a caller may take over through the Executing event.
using System;
using System.Collections.Generic;

namespace PerpetuumSoft.Reporting.Windows.Forms
{
    public class ExecutingEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class ActionCollection
    {
        private readonly Dictionary<string, Action> mActions = new Dictionary<string, Action>();

        public Action this[string name] { get { return mActions[name]; } }

        /// <summary>Raised with the action as sender, so the viewer can show it.</summary>
        internal event EventHandler Added;

        internal void Add(Action action)
        {
            mActions[action.Name] = action;
            if (Added != null)
            {
                Added(action, EventArgs.Empty);
            }
        }
    }

    /// <summary>A named job of the viewer; Executing handlers run first and may mark it handled.</summary>
    public class Action
    {
        public delegate void ExecutingEventHandler(object sender, ExecutingEventArgs e);

        private readonly EventHandler mHandler;

        public Action(ActionCollection actions, string name, string text, string toolTipText, bool isChecked, EventHandler handler)
        {
            Name = name;
            Text = text;
            ToolTipText = toolTipText;
            Checked = isChecked;
            mHandler = handler;
            actions.Add(this);
        }

        public event ExecutingEventHandler Executing;

        public string Name { get; private set; }
        public string Text { get; set; }
        public string ToolTipText { get; set; }
        public bool Checked { get; set; }

        public void ExecuteAction()
        {
            ExecutingEventArgs args = new ExecutingEventArgs();
            ExecutingEventHandler executing = Executing;
            if (executing != null)
            {
                executing(this, args);
            }
            if (!args.Handled && mHandler != null)
            {
                mHandler(this, EventArgs.Empty);
            }
        }
    }
}
