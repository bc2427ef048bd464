using ValroVex;
using System.Collections.Generic;
using System.Web;

namespace DocPortalExt
{
    public class ArchivioRequestParameters : Ext.Net.StoreRequestParameters
    {
        readonly Dictionary<string, object> extraParams;
        public int SysRecord
        {
            get { return extraParams.ContainsKeyAndNotNull("sysRecord") ? extraParams["sysRecord"].To<int>(-1) : -1; }
        }
        public string Serial
        {
            get { return extraParams.ContainsKeyAndNotNull("serial") ? extraParams["serial"].To<string>("") : ""; }
        }
        public string Word
        {
            get { return extraParams.ContainsKeyAndNotNull("word") ? extraParams["word"].To<string>("") : ""; }
        }

        public ArchivioRequestParameters() : this(HttpContext.Current) { }
        public ArchivioRequestParameters(Dictionary<string, object> extraParams) : base(extraParams)
        {
            this.extraParams = extraParams;
        }
        public ArchivioRequestParameters(string extraParams) : base(extraParams)
        {
            this.extraParams = Ext.Net.JSON.Deserialize<Dictionary<string, object>>(extraParams);
        }
        public ArchivioRequestParameters(HttpContext context) : base(context)
        {
            extraParams = new Dictionary<string, object>();
            extraParams["serial"] = context.Request["serial"];
            extraParams["word"] = context.Request["word"];
            extraParams["sysRecord"] = context.Request["sysRecord"];
        }
    }
}
