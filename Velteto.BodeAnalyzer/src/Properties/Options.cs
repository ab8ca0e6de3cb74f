/*
 * Passes these options to BodeCommon.CommonSettings.SetEveryValue, then saves them as usual.
 */
namespace Velteto.BodeAnalyzer.Properties
{
    internal sealed partial class Options
    {
        public override void Save()
        {
            BodeCommon.CommonSettings.SetEveryValue(this);
            base.Save();
        }
    }
}
