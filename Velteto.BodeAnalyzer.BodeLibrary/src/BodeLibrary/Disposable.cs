/*
 * Extension method that wraps an Action in a DisposeableHandle and returns it as an IDisposable.
 */
using System;

namespace Velteto.BodeAnalyzer.BodeLibrary
{
    public static class Disposable
    {
        public static IDisposable Create(this Action func)
        {
            return new DisposeableHandle(func);
        }
    }
}
