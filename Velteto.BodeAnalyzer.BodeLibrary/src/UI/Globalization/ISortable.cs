/*
 * Lets an object return its property descriptors in an order it chooses.
 */
using System.ComponentModel;

namespace Velteto.BodeAnalyzer.UI.Globalization
{
    public interface ISortable
    {
        PropertyDescriptorCollection SortProperties(PropertyDescriptorCollection unsortedProperties);

    }
}
