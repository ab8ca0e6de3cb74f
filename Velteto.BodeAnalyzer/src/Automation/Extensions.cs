/*
 * Copies an IAutoResults enumeration into a new List in enumeration order, which gives callers
 * zero-based indexing and list operations over the results.
 */
using System.Collections.Generic;

namespace Velteto.BodeAnalyzer.Automation
{
    public static class Extensions
    {
        public static IList<IAutoResult> ToList(this IAutoResults source)
        {
            List<IAutoResult> ret = new List<IAutoResult>();

            foreach (IAutoResult item in source)
            {
                ret.Add(item);
            }

            return ret;
        }

    }
}
