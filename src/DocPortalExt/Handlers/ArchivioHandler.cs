/*
 * Serves JSON requests against a document archive chosen by its serial. ProcessRequest first
 * builds m_prms from the request, which every action reads for the serial, paging, filter and sort
 * values. It then dispatches on the actionArchivio parameter, compared in upper case, to one of
 * five actions: add a record with attached files, list linked documents, describe fields, delete
 * records, or set an image file. Any other or missing action returns a paged, filtered and sorted
 * listing. The static helpers turn the client's filter and sort descriptors into query strings,
 * and two of them open the archive with SkipLoad set so they can read only its columns and layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Ext.Net;
using ValroVex;
using ValroVex.Data;
using Any = ValroVex.Any;
using ValroVex.DB;
using ValroVex.EDM;
using ValroVex.OS;

namespace DocPortalExt.Handlers
{
    /// <summary>
    /// Handles archive actions on top of DizionarioDataHandler, whose members supply m_serial,
    /// m_sysRecord, m_archivio, m_items, OpenArchive, FillSchedaTempConfig and CalculateWidth.
    /// </summary>
    public class ArchivioHandler : DizionarioDataHandler
    {
        #region Constants
        public const string MACRO_FILTER_NULL = "@ISNULL()";
        #endregion

        #region DB Tables: Archivio  filter
        /// <summary>
        /// ANDs one condition per filter and treats every value as a string whatever the column
        /// type, because its result feeds DataView.RowFilter in GetDocLinks; no filters yields an
        /// empty expression.
        /// </summary>
        private static string GetFilterCondition(IEnumerable<DataFilter> filters)
        {
            var query = new QueryExpression();
            foreach (DataFilter filter in filters)
                query.And(QueryExpression.FromValues(typeof(string), filter.Property, filter.Value));
            return query;
        }

        private static string GetFilterCondition(ICollection<DataFilter> filters, string serial)
        {
            var query = new QueryExpression();
            if (filters.Count > 0)
            {
                try
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        using (var newArchivio = new Archivio(serial))
                        {
                            newArchivio.SkipLoad = true;
                            if (newArchivio.Open())
                            {
                                newArchivio.EnableLayout();
                                newArchivio.Layout.FontWidth = "MI0".StringWidth();
                                foreach (DataFilter filter in filters)
                                {
                                    string property = filter.Property;
                                    string value = filter.Value;

                                    IColumnLayout cl = newArchivio.Layout[property];
                                    // Hidden columns are never filtered, even when the client
                                    // sends a filter for them.
                                    if (!cl.IsVisible)
                                        continue;

                                    Type dataType = newArchivio.Columns[property].DataType;
                                    // A boolean column gets one equality test on the raw value
                                    // instead of going through FromValues.
                                    if (dataType == typeof(bool))
                                    {
                                        query.And(new QueryCondition()
                                            .SetColumn(property, QueryOperator.Equal, value, Any.Null, dataType)
                                        );
                                    }
                                    else if (dataType == typeof(string))
                                    {
                                        // The upper-casing is only for this test, so a plain value
                                        // keeps its original case.
                                        if (!value.ToUpper().Contains(MACRO_FILTER_NULL))
                                            query.And(QueryExpression.FromValues(dataType, property, value));
                                        else
                                        {
                                            //Filtro per i campi a null
                                            value = value.ToUpper();
                                            var queryNull = new QueryExpression();
                                            if (value.Contains(MACRO_FILTER_NULL))
                                            {
                                                queryNull.Or(new QueryCondition()
                                                    .SetColumn(property, QueryOperator.Equal, string.Empty, Any.Null, dataType)
                                                );
                                                queryNull.Or(new QueryCondition()
                                                    .SetColumn(property, QueryOperator.IsNull, Any.Null, Any.Null, dataType)
                                                );
                                            }
                                            // il valore insieme alla macro
                                            string rest = value.Replace(MACRO_FILTER_NULL, "").Trim(' ', ';');
                                            // When the value held nothing but the macro, the
                                            // remainder is empty and only the two null tests are
                                            // used.
                                            if (rest.Length > 0)
                                                queryNull.Or(QueryExpression.FromValues(dataType, property, rest));
                                            // The OR group is ANDed as a single unit, so "null or
                                            // X" on one column still combines with the other
                                            // filters.
                                            query.And(queryNull);
                                        }
                                    }
                                    else
                                    {
                                        // Other types, such as numbers and dates, are parsed by
                                        // FromValues using the column's own type.
                                        query.And(QueryExpression.FromValues(dataType, property, value));
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception error)
                {
                    // Errors are routed to Fault.Catch rather than rethrown, so the listing still
                    // runs with whatever query was built.
                    Fault.Catch(error);
                }
            }
            return query;
        }

        /// <summary>
        /// Free-text search: ORs a partial LIKE on every visible string column and skips non-string
        /// columns. It returns an empty expression when the word or serial is empty. Example: "abc"
        /// with visible text columns A and B gives A LIKE partial(abc) OR B LIKE partial(abc). With
        /// the macro, each visible text column adds (col = '' OR col IS NULL) to the OR, and other
        /// text in the word adds no condition here.
        /// </summary>
        private static string GetSearchAllTextField(string serial, string word)
        {
            var query = new QueryExpression();
            if (!word.IsNullOrEmpty() && !serial.IsNullOrEmpty())
            {
                try
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        using (var newArchivio = new Archivio(serial))
                        {
                            newArchivio.SkipLoad = true;
                            if (newArchivio.Open())
                            {
                                newArchivio.EnableLayout();
                                newArchivio.Layout.FontWidth = "MI0".StringWidth();
                                foreach (DataColumn dc in newArchivio.Table.Columns)
                                {
                                    IColumnLayout cl = newArchivio.Layout[dc];
                                    if (!cl.IsVisible)
                                        continue;

                                    Type dataType = dc.DataType;
                                    string columnName = dc.ColumnName;

                                    if (dataType != typeof(string))
                                        continue;

                                    if (!word.ToUpper().Contains(MACRO_FILTER_NULL))
                                    {
                                        var qc = new QueryCondition()
                                            .SetColumn(columnName, QueryOperator.Like,
                                                Query.FormatLikeValue(word, QueryLikeMode.Partial));
                                        // OR, not AND: a record matches when any one visible text
                                        // column contains the word.
                                        query.Or(qc);
                                    }
                                    else
                                    {
                                        //Filtro per i campi a null
                                        word = word.ToUpper();
                                        var queryNull = new QueryExpression();
                                        if (word.Contains(MACRO_FILTER_NULL))
                                        {
                                            queryNull.Or(new QueryCondition()
                                                .SetColumn(columnName, QueryOperator.Equal, string.Empty, Any.Null,
                                                    dataType)
                                            );
                                            queryNull.Or(new QueryCondition()
                                                .SetColumn(columnName, QueryOperator.IsNull, Any.Null, Any.Null, dataType)
                                            );
                                        }
                                        query.Or(queryNull);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception error)
                {
                    Fault.Catch(error);
                }
            }
            return query;
        }

        /// <summary>
        /// Turns each sorter into a sort item in the given order; DESC maps to descending and any
        /// other direction to ascending. Example: [NAME DESC, DATE ASC] gives NAME Desc, DATE Asc.
        /// The result is used as a string for both the archive's Sort and DataView.Sort.
        /// </summary>
        private static string GetSortCondition(IEnumerable<DataSorter> sorters)
        {
            var qs = new QuerySort();
            foreach (DataSorter s in sorters)
            {
                var qd = QueryDirection.Asc;
                if (s.Direction == SortDirection.DESC)
                    qd = QueryDirection.Desc;
                qs.Add(new QuerySortItem(s.Property, qd));
            }
            return qs;
        }
        #endregion

        #region Methods: ProcessRequest
        public override void ProcessRequest(HttpContext context)
        {
            // Must run before the switch, because every action reads the serial and paging values
            // from m_prms.
            m_prms = new ArchivioRequestParameters(context);

            string action = context.Request["actionArchivio"];
            // Upper-casing makes the action name case-insensitive; a null or empty action falls
            // through to the listing.
            if (!action.IsNullOrEmpty())
                action = action.ToUpper();

            switch (action)
            {
                case "ADDRECORD":
                    AddRecord(context);
                    return;

                case "GETDOCLINKS":
                    GetDocLinks(context);
                    return;

                case "GETFIELD":
                    GetField(context);
                    return;
                
                case "REMOVERECORDS":
                    RemoveRecords(context);
                    return;
                
                case "SAVEDOCIMAGE":
                    SaveDocImage(context);
                    return;

                default:
                    GetArchivioValues(context);
                    break;
            }
        }

        private bool UserCanDeleteRecords()
        {
            // Deleting requires an existing configuration that grants CancellaRec on this serial;
            // short-circuiting skips Permesso when the configuration is missing.
            return EDMCore.Config.CheckExists() && EDMCore.Config.Permesso(PermessiUtente.CancellaRec, m_prms.Serial);
        }

        /// <summary>
        /// Creates one record. It opens the archive for m_prms.Serial, fills a new row from the
        /// "values" JSON through m_items and FillSchedaTempConfig, then attaches the files listed
        /// in the "files" JSON. Result takes the value returned by Update. On an exception, Result
        /// is false and Message holds the error text.
        /// </summary>
        private void AddRecord(HttpContext context)
        {
            context.Response.ContentType = "text/json";
            var this_result = new HandlerResult();
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    m_serial = m_prms.Serial;
                    if (this.OpenArchive())
                    {
                        var newRecord = m_archivio.NewRow();

                        string values = context.Request["values"].To();
                        if (!values.IsNullOrEmpty())
                            m_items = JSON.Deserialize<List<FieldItem>>(values);
                        this.FillSchedaTempConfig(ref newRecord);

                        values = context.Request["files"].To();
                        if (!values.IsNullOrEmpty())
                            m_files = JSON.Deserialize<List<RecordFileItem>>(values);
                        PathItemCollection files = new PathItemCollection();
                        PathItemCollection files2 = new PathItemCollection();
                        bool hasFile = false;
                        bool hasFile2 = false;
                        // A missing "files" parameter leaves m_files null, which is read here as
                        // an empty list.
                        foreach (RecordFileItem fileItem in m_files ?? new List<RecordFileItem>())
                        {
                            // Each upload is looked up in Global.PathDocument by the name part of
                            // its given name; entries whose file is not there are skipped without
                            // error.
                            PathItem file = Global.PathDocument.Append(new PathItem(fileItem.Name).Name());
                            ArchivioSetFile which = ArchivioSetFile.File;
                            // Any position other than SYS_FILENAME2 targets the first file slot.
                            if (fileItem.Position == "SYS_FILENAME2")
                                which = ArchivioSetFile.File2;
                            if (!file.FileExists())
                                continue;
                            // A File entry sets a slot's main file, while Sign and Mark entries
                            // are collected as extra files for that slot; other types are ignored.
                            switch (fileItem.Type)
                            {
                                case "File":
                                    newRecord.SetFile(which, file);
                                    if (which == ArchivioSetFile.File)
                                        hasFile = true;
                                    else if (which == ArchivioSetFile.File2)
                                        hasFile2 = true;
                                    break;

                                case "Sign":
                                case "Mark":
                                    switch (which)
                                    {
                                        case ArchivioSetFile.File:
                                            files.Add(file);
                                            break;
                                        case ArchivioSetFile.File2:
                                            files2.Add(file);
                                            break;
                                    }
                                    break;
                            }
                        }

                        // Extras are attached only when the same request also set that slot's main
                        // file. Example: a Sign entry for File2 with no File entry for File2 is
                        // dropped.
                        if (hasFile && files.Count > 0)
                            newRecord.SetExtraFiles(ArchivioSetFile.File, files);

                        if (hasFile2 && files2.Count > 0)
                            newRecord.SetExtraFiles(ArchivioSetFile.File2, files2);

                        m_archivio.Add(newRecord);
                        this_result.Result = m_archivio.Update();
                    }
                }
            }
            catch (Exception error)
            {
                Fault.Catch(error);
                this_result.Result = false;
                this_result.Message = error.Message;
            }
            // A result is written in every case, including failure and an archive that would not
            // open.
            context.Response.Write(this_result.ToString());
        }

        /// <summary>
        /// Lists one page of records. The request's 1-based Page becomes the 0-based PageIndex, so
        /// Page 3 is index 2. A free-text Word takes precedence over the per-column Filter list.
        /// Without login or a serial, an empty ArchivioItemCfg is returned.
        /// </summary>
        private void GetArchivioValues(HttpContext context)
        {
            context.Response.ContentType = "text/json";
            var returnValue = new ArchivioItemCfg();
            EDMConfig config = EDMCore.Config;
            if (config != null && config.IsLogin && !m_prms.Serial.IsNullOrEmpty())
            {
                using (var archivio = new Archivio(m_prms.Serial)
                {
                    PageIndex = m_prms.Page - 1,
                    PageSize = m_prms.Limit,
                    Filter = m_prms.Word.IsNullOrEmpty()
                        ? GetFilterCondition(m_prms.Filter, m_prms.Serial)
                        : GetSearchAllTextField(m_prms.Serial, m_prms.Word),
                    PageIndexBy = RecordsetPageIndexBy.Page,
                    SortByStartIndex = true
                })
                {
                    if (m_prms.Sort.Length > 0)
                        archivio.Sort = GetSortCondition(m_prms.Sort);
                    // Asks the archive to show the page that contains this record instead of the
                    // requested one.
                    if (m_prms.SysRecord > -1)
                        archivio.PageWithId = m_prms.SysRecord;
                    if (archivio.Open())
                    {
                        archivio.EnableLayout();
                        archivio.Layout.FontWidth = "MI0".StringWidth();
                        // The table is copied because the archive is disposed when the using block
                        // ends, which happens before serialization.
                        returnValue.Items = archivio.Table.Copy();
                        returnValue.Description = archivio.Info.Archivio;
                        returnValue.Total = archivio.GetSourceCount();
                        returnValue.Indexes = new List<IndexCfg>();
                        returnValue.StartIndex = -1;
                        // Read back after Open, so it reports the page actually shown, which may
                        // differ from the request when PageWithId is set.
                        returnValue.Page = archivio.PageIndex;
                        if (archivio.Indexes != null)
                        {
                            // Lists every index with its position, and StartIndex records the
                            // position of the archive's start index, or stays -1 if none matches.
                            // Example: indexes [A, B, C] with start index B give StartIndex 1.
                            for (int pos = 0; pos < archivio.Indexes.Count; pos++)
                            {
                                TableKey key = archivio.Indexes[pos];
                                if (key == archivio.StartIndex)
                                    returnValue.StartIndex = pos;
                                returnValue.Indexes.Add(new IndexCfg { Index = pos, Name = key.Name });
                            }
                        }
                    }
                }
            }
            context.Response.Write(JSON.Serialize(returnValue));
        }

        /// <summary>
        /// Lists the documents linked to one record, to the requested level (default 1). Filter,
        /// sort and paging come from Ext.Net's StoreRequestParameters, not from m_prms. Rows are
        /// filtered and sorted in a DataView and then paged in memory.
        /// </summary>
        private void GetDocLinks(HttpContext context)
        {
            context.Response.ContentType = "text/json";
            var returnValue = new DocLinksItem();
            var prm = new StoreRequestParameters(context);
            int level = context.Request["level"].To(1);
            int sysRecordsuper = context.Request["sysRecord"].To(-1);
            EDMConfig config = EDMCore.Config;
            if (config != null && config.IsLogin && sysRecordsuper > -1 && !m_prms.Serial.IsNullOrEmpty())
            {
                using (var docArchivio = new Archivio(m_prms.Serial))
                {
                    if (docArchivio.OpenRowById(sysRecordsuper))
                    {
                        var link = new ArchivioLinks();
                        link.LoadDocumentiOf(docArchivio.Row, level);
                        link.Table.DefaultView.RowFilter = GetFilterCondition(prm.Filter);
                        if (prm.Sort.Length > 0)
                        {
                            link.Table.DefaultView.Sort = GetSortCondition(prm.Sort);
                        }
                        // ToTable applies the row filter and sort, and paging comes after, so a
                        // page is cut from the sorted, filtered rows.
                        DataTable table = link.Table.DefaultView.ToTable();
                        table = table.GetPagedTable(prm.Page, prm.Limit);

                        returnValue.Items = table;
                        returnValue.Description = docArchivio.Row.SysDescr;
                        // The total counts all filtered rows, not just the returned page, so the
                        // client can page through them.
                        returnValue.Total = link.Table.DefaultView.Count;
                    }
                }
            }
            context.Response.Write(JSON.Serialize(returnValue));
        }

        /// <summary>
        /// Describes every layout column in layout order, hidden ones included, with IsVisible
        /// telling them apart.
        /// </summary>
        private void GetField(HttpContext context)
        {
            context.Response.ContentType = "text/json";
            bool calculateWidth = context.Request["calculateWidth"].To(true);
            var returnValue = new List<FieldItemCfg>();
            EDMConfig config = EDMCore.Config;
            if (config != null && config.IsLogin && !m_prms.Serial.IsNullOrEmpty())
            {
                using (var newArchivio = new Archivio(m_prms.Serial))
                {
                    newArchivio.SkipLoad = true;
                    if (newArchivio.Open())
                    {
                        newArchivio.EnableLayout();
                        newArchivio.Layout.FontWidth = "MI0".StringWidth();
                        IColumnLayout[] sorted = newArchivio.Layout.Sorted();
                        foreach (IColumnLayout cl in sorted)
                        {
                            DataColumn dc = cl.Column;
                            // Width: a stored width of 120 is sent as is. A width of 0 or less is
                            // computed by CalculateWidth when calculateWidth is true (the
                            // default), and sent as is when it is false.
                            returnValue.Add(new FieldItemCfg()
                            {
                                Alignment = cl.Alignment,
                                IsPrimaryKey = dc.IsInPrimaryKey(),
                                IsVisible = cl.IsVisible,
                                Name = dc.ColumnName,
                                Kind = Any.GetTypeKind(dc.DataType),
                                Type = dc.DataType.ToString(),
                                Width = (calculateWidth && cl.Width <= 0) ? CalculateWidth(cl) : cl.Width
                            });
                        }
                    }
                }
            }
            context.Response.Write(JSON.Serialize(returnValue));
        }

        /// <summary>
        /// Deletes the records listed in the comma-separated sysRecords parameter. Entries that do
        /// not parse or are negative are dropped, so "5,x,-2,7" gives SYS_RECORD = 5 OR SYS_RECORD
        /// = 7. Any exception leaves Result unset and returns its message.
        /// </summary>
        private void RemoveRecords(HttpContext context)
        {
            context.Response.ContentType = "text/json";
            var this_result = new HandlerResult();
            try
            {
                string sysRecords = context.Request["sysRecords"].To();
                if (!sysRecords.IsNullOrEmpty())
                {
                    string[] arr = sysRecords.Split(',');
                    var query = new QueryExpression();
                    foreach (string rec in arr)
                    {
                        int sysRec = rec.To(-1);
                        if (sysRec <= -1)
                            continue;
                        query.Add(QueryJunction.Or,
                            new QueryCondition().SetColumn("SYS_RECORD", QueryOperator.Equal, sysRec)
                            );
                    }
                    // Updatable access is needed for the row deletions and the Update below.
                    using (var archivio = new Archivio(m_prms.Serial)
                    {
                        Access = DataAccess.Updatable,
                        Filter = query,
                        PageIndexBy = RecordsetPageIndexBy.Page,
                        SortByStartIndex = true
                    })
                    {
                        // The permission check runs before the archive is opened, so without
                        // permission nothing is read or deleted.
                        if (!this.UserCanDeleteRecords())
                            throw new ArchivioException(ArchivioExceptionCode.CannotDeleteRecord);

                        // If no id was valid, the archive is not opened and the request still
                        // reports success.
                        if (query.Count > 0 && archivio.Open())
                        {
                            bool delete = false;
                            int cnt = 0;
                        
                            foreach (ArchivioRecord row in archivio)
                            {
                                // Record bloccati:
                                // Registro MASTER, Mdelli
                                // Record congelati
                                if (row.SysMast || row.SysCongelato)
                                    cnt++;
                                else
                                {
                                    //Cancellazione file locali
                                    row.DeleteAllLocalFiles(true);
                                    //Cancellazione riga
                                    row.Row.Delete();
                                    delete = true;
                                }
                            }
                            // One Update saves all deletions together, and only when at least one
                            // row was deleted.
                            if (delete)
                                archivio.Update();
                            // Thrown after Update, so unlocked rows stay deleted while the
                            // response reports that some were kept.
                            if (cnt > 0)
                                throw new ArchivioException(ArchivioExceptionCode.NotAllDeleted);
                        }
                    }
                    this_result.Result = true;
                }
            }
            catch (Exception err)
            {
                this_result.Message = err.Message;
            }
            context.Response.Write(this_result.ToString());
        }

        /// <summary>
        /// Sets the file named by fileName as the second file of the record m_prms.SysRecord.
        /// Nothing is written to the response. Only a SysRecord of exactly -1 is rejected here.
        /// </summary>
        private void SaveDocImage(HttpContext context)
        {
            string fileName = context.Request["fileName"].To<string>();
            if (fileName.IsNullOrEmpty() || m_prms.SysRecord == -1)
                return;
            m_serial = m_prms.Serial;
            m_sysRecord = m_prms.SysRecord;
            if (this.OpenArchive())
            {
                //Apertura file temporaneo
                PathItem fileTemp = Global.PathDocument.Append(new PathItem(fileName).Name());

                // If the record was not found, nothing is changed.
                if (m_archivio.Count == 0)
                    return;

                //Gestione file temporaneo, le altre gestioni sono eseguite
                //nel metodo di salvataggio dell'archivio
                m_archivio[0].SetFile(ArchivioSetFile.File2, fileTemp);

                m_archivio.Update();
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Rebuilt at the start of each ProcessRequest from the current request.
        /// </summary>
        private ArchivioRequestParameters m_prms = null;
        /// <summary>
        /// Filled by AddRecord from the "files" JSON.
        /// </summary>
        private List<RecordFileItem> m_files = null;
        #endregion
    }
}
