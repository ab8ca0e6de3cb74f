/*
 * Wraps an Action as IDisposable, so a using block or a Dispose call runs it.
 */
using System;

namespace Velteto.BodeAnalyzer.BodeLibrary
{
    /// <summary>
    /// Runs an Action once, when disposed (see Disposable.Create).
    /// </summary>
    internal sealed class DisposeableHandle : IDisposable
    {
        private Action mAction;

        public DisposeableHandle(Action action)
        {
            mAction = action;
        }

        public void Dispose()
        {
            // The field is cleared before the call, so the action runs at most once, even if it
            // throws.
            Action action = mAction;
            mAction = null;
            if (action != null)
            {
                action();
            }
        }
    }
}
