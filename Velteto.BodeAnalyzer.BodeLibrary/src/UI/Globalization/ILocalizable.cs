/*
 * Lets an object switch its language when given a language string.
 */
namespace Velteto.BodeAnalyzer.UI.Globalization
{
    public interface ILocalizable
    {
        void SetLanguage(string language);
    }
}
