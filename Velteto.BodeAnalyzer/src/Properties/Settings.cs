/*
 * Before the base class saves the settings, hands them to CommonSettings.SetEveryValue.
 */
namespace Velteto.BodeAnalyzer.Properties
{
    internal sealed partial class Settings
    {
        public override void Save()
        {
            BodeCommon.CommonSettings.SetEveryValue(this);
            base.Save();
        }
    }
}
