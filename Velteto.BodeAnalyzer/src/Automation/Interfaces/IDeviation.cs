/*
 * Contract for checking an automation result against an expected value within a maximum deviation,
 * configured from XML.
 */
using System.Xml.Linq;

namespace Velteto.BodeAnalyzer.Automation.Interfaces
{
    public interface IDeviation
    {
        double MaxDeviation { get;}
        bool IsResultValid(IAutoResult value);
        double GetValue(IAutoResult value);
        double ExcpectedValue(IAutoResult value);
        void LoadConfig(XElement configXml);
    }
}
