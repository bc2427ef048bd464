/*
 * Maps each remote content kind to its MIME content-type string through EnumString; Text, being
 * first, is the enum's default value.
 */
namespace ValroVex.Remote
{
    public enum RemoteContentType
    {
        [EnumString("text/xml; encoding='utf-8'")]
        Text,
        [EnumString("application/octet-stream")]
        Stream,
        [EnumString("multipart/form-data")]
        Form,
        [EnumString("application/x-www-form-urlencoded")]
        FormQueryString,
        [EnumString("application/json; charset=utf-8")]
        JSON
    }
}
