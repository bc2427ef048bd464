/*
 * Names the page scripts, each EnumString holding a namespace-qualified script file name.
 */
namespace ValroVex.Web
{
    public enum PageScript
    {
        [EnumString("ValroVex.Web.Scripts.Main.js")]
        Main,

        [EnumString("ValroVex.Web.Scripts.modernizr-2.6.2.js")]
        Modernizr,

        [EnumString("ValroVex.Web.Scripts.jquery-1.10.2.js")]
        JQuery
    }
}
