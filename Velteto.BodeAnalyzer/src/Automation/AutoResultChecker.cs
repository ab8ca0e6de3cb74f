/*
 * Checks every result in a collection against an IDeviation and reports the first one that is out
 * of tolerance. All three entry points lead into the Validate overload whose callback takes two
 * arguments.
 */
using System;
using Velteto.BodeAnalyzer.Automation.Interfaces;

using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Automation
{
    [Guid("d42ada7c-ceda-4492-91fb-7452496ebbdf")]
    [ComVisible(true)]
    public class AutoResultChecker
    {
        public static bool SimpleValidate(IAutoResults results, IDeviation deviationChecker)
        {
            // The cast selects the overload, because a bare null would match both callback types.
            return Validate(results, deviationChecker, (Action<IAutoResult, double>)null);
        }

        public static bool Validate(IAutoResults results, IDeviation deviationChecker, Action<IAutoResult> errorCallback)
        {
            return Validate(results, deviationChecker, errorCallback == null ? null : new Action<IAutoResult, double>((v, e) => errorCallback(v)));
        }

        /// <summary>
        /// Returns false at the first invalid result, after passing that result and its expected
        /// value to the callback. An empty collection returns true.
        /// </summary>
        public static bool Validate(IAutoResults results, IDeviation deviationChecker, Action<IAutoResult, double> errorCallback)
        {
            foreach (IAutoResult a in results)
            {
                if (!deviationChecker.IsResultValid(a))
                {
                    if (errorCallback != null)
                        errorCallback(a, deviationChecker.ExcpectedValue(a));
                    return false;
                }
            }

            return true;
        }
    }
}
