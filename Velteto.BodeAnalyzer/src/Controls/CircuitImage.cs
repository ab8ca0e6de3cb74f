/*
 * An internal serial or parallel circuit kind and a public inductive or capacitive reactance
 * enumeration.
 */
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Controls
{
    internal enum CircuitType
    {
        Serial,
        Parallel
    }

    public enum ReactanceType
    {
        Inductive,
        Capacitive
    }
}
