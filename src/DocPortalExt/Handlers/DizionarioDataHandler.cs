using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.SessionState;
using Ext.Net;
using Newtonsoft.Json;
using ValroVex;
using ValroVex.Data;
using ValroVex.EDM;
using Any = ValroVex.Any;

namespace DocPortalExt.Handlers
{
    /// <summary>
    /// Dati dei dizionari di un archivio (liste di scelta della scheda) e base di ArchivioHandler:
    /// ?action=GetData&amp;serial=&amp;field= le voci del dizionario del campo,
    /// ?action=TempData&amp;serial=&amp;sysRecord=&amp;field=&amp;value=&amp;values= i valori della scheda dopo l'applicazione della voce scelta
    /// </summary>
    public class DizionarioDataHandler : IHttpHandler, IRequiresSessionState
    {
        #region Methods: ProcessRequest
        public virtual void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/json";
            m_serial = context.Request["serial"].To();
            m_sysRecord = context.Request["sysRecord"].To(-1);
            string field = context.Request["field"].To();
            string values = context.Request["values"].To();
            if (!values.IsNullOrEmpty())
                m_items = JSON.Deserialize<List<FieldItem>>(values);
            var prm = new StoreRequestParameters(context);
            object result = null;
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    if (!OpenArchive())
                        throw new ArchivioException(ArchivioExceptionCode.CannotOpenArchive);
                    ColumnDizionario cd = m_archivio.GetColumnDizionario(field);
                    if (cd == null || cd.Params == null)
                        throw new ArchivioException(ArchivioExceptionCode.MissingDizionario);
                    using (IDizionario diz = cd.Params.GetDizionario())
                    {
                        DataTable table = diz.Rowset.Table;
                        DizAction action;
                        Enum.TryParse(context.Request["action"].To(), true, out action);
                        switch (action)
                        {
                            case DizAction.TempData:
                                ArchivioRecord record = m_sysRecord < 0 ? m_archivio.NewRow() : m_archivio[0];
                                FillSchedaTempConfig(ref record);
                                if (m_sysRecord < 0)
                                    m_archivio.Add(record);
                                var entry = diz.SelectEntryByColumn(cd.Link.FieldToFind, context.Request["value"].To());
                                if (entry == null || !record.ApplyDizionario(field, entry))
                                    throw new ArchivioException(ArchivioExceptionCode.MissingDizionario);
                                var temp = new ListTempValues();
                                foreach (DataColumn dc in m_archivio.Table.Columns)
                                    if (!dc.ColumnName.StartsWith("SYS_"))
                                        temp.Add(new FieldItemWithKind(dc.ColumnName, record.Row[dc].To(), Any.GetTypeKind(dc.DataType).ToString()));
                                result = temp;
                                break;
                            default:
                                var view = table.DefaultView;
                                if (prm.Sort.Length > 0)
                                    view.Sort = prm.Sort[0].Property + (prm.Sort[0].Direction == SortDirection.DESC ? " DESC" : "");
                                result = new ArchivioItemCfg
                                {
                                    Items = prm.Limit > 0 ? view.ToTable().GetPagedTable(prm.Page, prm.Limit) : view.ToTable(),
                                    Total = view.Count,
                                    Description = cd.Params.Dizionario,
                                    FieldToFind = cd.Link.FieldToFind
                                };
                                break;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                Fault.Catch(error);
                result = new HandlerResult { Result = false, Message = error.Message };
            }
            context.Response.Write(JSON.Serialize(result));
        }

        public bool IsReusable
        {
            get { return false; }
        }
        #endregion

        #region Methods: Archive
        /// <summary>Apre l'archivio m_serial (solo il record m_sysRecord se indicato)</summary>
        protected bool OpenArchive()
        {
            EDMConfig config = EDMCore.Config;
            if (config == null || !config.IsLogin || m_serial.IsNullOrEmpty())
                return false;
            m_archivio = new Archivio(m_serial) { Access = DataAccess.Updatable, SkipLoad = m_sysRecord < 0 };
            if (m_sysRecord >= 0)
                m_archivio.Filter = new QueryCondition().SetColumn("SYS_RECORD", QueryOperator.Equal, m_sysRecord);
            return m_archivio.Open();
        }

        /// <summary>Riporta nel record i valori compilati nella scheda</summary>
        protected void FillSchedaTempConfig(ref ArchivioRecord record)
        {
            if (m_items == null || record == null)
                return;
            foreach (FieldItem item in m_items)
            {
                DataColumn dc = m_archivio.Table.GetColumn(item.Field);
                if (dc == null || dc.ReadOnly || dc.AutoIncrement)
                    continue;
                record.Row[dc] = item.Value.IsNullOrEmpty() ? DBNull.Value : item.Value.ConvertByType(dc.DataType);
            }
        }

        /// <summary>Larghezza della colonna dal suo contenuto più lungo e dalla sua intestazione</summary>
        protected static int CalculateWidth(IColumnLayout cl)
        {
            return Math.Max(cl.MaxValueSample().StringWidth(), cl.Column.Caption.StringWidth()) + 16;
        }
        #endregion

        #region Fields
        protected Archivio m_archivio = null;
        protected string m_serial = null;
        protected int m_sysRecord = -1;
        protected List<FieldItem> m_items = null;
        #endregion
    }

    /// <summary>Colonna di un archivio (GETFIELD)</summary>
    public class FieldItemCfg
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public TypeKind Kind { get; set; }
        public int Alignment { get; set; }
        public int Width { get; set; }
        public bool IsVisible { get; set; }
        public bool IsPrimaryKey { get; set; }
    }

    public class IndexCfg
    {
        public int Index { get; set; }
        public string Name { get; set; }
    }

    /// <summary>Una pagina di record di un archivio</summary>
    public class ArchivioItemCfg
    {
        public object Items { get; set; }
        public int Total { get; set; }
        public string Description { get; set; }
        public List<IndexCfg> Indexes { get; set; }
        public int StartIndex { get; set; }
        public int Page { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string FieldToFind { get; set; }
    }

    /// <summary>I documenti collegati di un record (GETDOCLINKS)</summary>
    public class DocLinksItem
    {
        public object Items { get; set; }
        public int Total { get; set; }
        public string Description { get; set; }
    }

    /// <summary>Un file caricato da associare al nuovo record (ADDRECORD)</summary>
    public class RecordFileItem
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Position { get; set; }
    }

    public class HandlerResult
    {
        public bool Result { get; set; }
        public string Message { get; set; }
        public override string ToString()
        {
            return JSON.Serialize(this);
        }
    }

    public sealed class ArchivioException : Exception
    {
        public ArchivioException(ArchivioExceptionCode code = ArchivioExceptionCode.CannotOpenArchive, Exception innerException = null)
            : base(null, innerException)
        {
            Code = code;
        }

        public ArchivioExceptionCode Code { get; private set; }

        public override string Message
        {
            get { return Code.FirstStringOf(); }
        }
    }
}

namespace DocPortalExt
{
    /// <summary>Valore di un campo della scheda</summary>
    public class FieldItem
    {
        public FieldItem() { }
        public FieldItem(string field, string value)
        {
            Field = field;
            Value = value;
        }
        [JsonProperty(PropertyName = "Field")]
        public string Field { get; set; }
        [JsonProperty(PropertyName = "Value")]
        public string Value { get; set; }
    }
}
