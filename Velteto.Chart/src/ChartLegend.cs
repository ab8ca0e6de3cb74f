/*
 * Holds two independently settable strings, NameData and NameMemory, which both start as null.
 */
namespace Velteto.Chart
{
    internal class ChartLegend
    {
        private string nameData;
        private string nameMemory;

        public ChartLegend()
        {
        }

        public string NameData
        {
            get { return nameData; }
            set { nameData = value; }
        }

        public string NameMemory
        {
            get { return nameMemory; }
            set { nameMemory = value; }
        }
    }
}
