/*
 * Lets an object decide, for each globalized property, whether it is read-only or browsable.
 */
namespace Velteto.BodeAnalyzer.UI.Globalization
{
    public interface IChangable
    {
        bool IsReadOnly(GlobalizedPropertyDescriptor property);
        bool IsBrowsable(GlobalizedPropertyDescriptor property);
    }
}
