/*
 * Base application class for EDM web apps. On start, after the base runs, it forces XML settings
 * and reads base app and module from configuration, defaulting to Unknown and Base. On session end
 * it disposes the EDM config before the base handler runs.
 */
using ValroVex;
using ValroVex.OS;
using ValroVex.Threading;
using ValroVex.Web;
using ValroVex.EDM;

namespace ValroVex.WebEDM
{
    [KeepPublic(true)]
    public abstract class WEDMGlobal : WGlobal
    {
        protected WEDMGlobal() { }

        protected override void OnApplicationStart()
        {
            base.OnApplicationStart();

            EDMCore.SettingsKind = EDMSettingsKind.Xml;
            EDMCore.BaseApp = GetSetting<EDMBaseApp>("EDMBaseApp", EDMBaseApp.Unknown);
            EDMCore.Module = GetSetting<EDMModule>("EDMModule", EDMModule.Base);
        }

        protected override void OnSessionEnd()
        {
            EDMCore.DisposeConfig();

            base.OnSessionEnd();
        }
    }
}
