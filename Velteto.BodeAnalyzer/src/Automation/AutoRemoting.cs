/*
 * Creates a BodeApplication object through .NET Remoting, activated at the given URL by passing a
 * UrlAttribute to Activator.CreateInstance.
 */
using System;

namespace Velteto.BodeAnalyzer.Automation
{
    public class AutoRemoting
    {
        public AutoRemoting()
        {
        }

        public BodeApplication GetBodeAppObject(string uri)
        {
            System.Runtime.Remoting.Activation.UrlAttribute url = new System.Runtime.Remoting.Activation.UrlAttribute(uri);
            object[] attr = new object[] { url };

            return (BodeApplication)Activator.CreateInstance(typeof(BodeApplication), null, attr);
        }
    }
}
