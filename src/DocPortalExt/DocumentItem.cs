/*
 * Holds the pair of serial and record ids that identifies one document, under fixed JSON property
 * names.
 */
using System.Web;
using System.Web.Services;

namespace DocPortalExt
{
    public struct DocumentItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "SYS_SERIALE")]
        public string SYS_SERIALE { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "SYS_RECORD")]
        public string SYS_RECORD { get; set; }

    }
}
