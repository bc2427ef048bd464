/*
 * Defines a field/value pair that also carries a kind, serialized under the JSON name "Kind", and
 * a list of such pairs whose ToString returns the whole list as JSON through Ext.Net.
 */
using System.Collections.Generic;
using System.Web;
using Ext.Net;
using ValroVex;
using ValroVex.Data;

namespace DocPortalExt.Handlers
{
    internal class FieldItemWithKind : FieldItem
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "Kind")]
        public string Kind
        {
            get { return m_kind; }
            set { m_kind = value; }
        }
        private string m_kind;

        public FieldItemWithKind(string field, string value, string kind)
            : base(field, value)
        {
            Kind = kind;
        }
    }

    internal class ListTempValues : List<FieldItemWithKind>
    {
        public override string ToString()
        {
            return JSON.Serialize(this);
        }
    }

}
