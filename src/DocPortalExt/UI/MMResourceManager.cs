/*
 * Extends the Ext.Net resource manager so the page's script block also loads an embedded script
 * bundle and a localization script. BuildScripts takes the base output and appends a script tag
 * for the debug or release bundle, chosen by ScriptMode, then one for the language script. Each
 * URL comes from GetResourcePath as an embedded resource of this control.
 */
using System;
using Ext.Net;
using Ext.Net.Utilities;
using ValroVex;

namespace DocPortalExt.UI
{
    public class MMResourceManager : ResourceManager
    {
        public const string DOCPORTAL_DEBUG = "DocPortalExt.EmbeddedScript.docportal-all-debug.js";
        public const string DOCPORTAL_RELEASE = "DocPortalExt.EmbeddedScript.docportal-all.js";

        public override string BuildScripts(bool ignoreRenderScriptsMode)
        {
            string scripts = base.BuildScripts(ignoreRenderScriptsMode);

            Action<string> build = path =>
                {
                    // An empty or null path adds nothing, so no script tag with an empty src is
                    // written.
                    if (!path.IsNullOrEmpty()) scripts = scripts + "\n\t" + StringUtils.FormatWith("\n    <script type=\"text/javascript\" src=\"{0}\"></script>", path);
                };

            build(GetResourcePath(ScriptMode == ScriptMode.Debug || ScriptMode == ScriptMode.Development
                                             ? DOCPORTAL_DEBUG
                                             : DOCPORTAL_RELEASE));
            build(GetLocalization());

            return scripts;
        }

        private static string GetLanguage()
        {
            // Italian is the starting value, replaced by the UI culture's two-letter code when
            // Fault.Try runs the assignment.
            var language = "it";
            Fault.Try(() => language = ValroVex.AppCore.UICulture.TwoLetterISOLanguageName);
            return language;
        }

        private string GetLocalization()
        {
            var language = GetLanguage();
            // Only "en" selects English; any other code, such as "de", falls back to Italiano.
            var script = language == "en" ? LanguageScript.English : LanguageScript.Italiano;
            return GetResourcePath(script.FirstStringOf());
        }

        private string GetResourcePath(string resourceName)
        {
            return GetResourceUrl(new ResourceDescriptor(ResourceType.Script, this, ResourceLocationType.Embedded, resourceName));
        }
    }
}
