/*
 * Maps each UI language to the embedded resource name of its minified locale script.
 */
using Ext.Net;

using ValroVex;

namespace DocPortalExt.UI
{
  public enum LanguageScript
  {
    [EnumString("DocPortalExt.EmbeddedScript.Locale.locale.min.js")]
    Italiano,
    [EnumString("DocPortalExt.EmbeddedScript.Locale.locale-en.min.js")]
    English,
  }

}
