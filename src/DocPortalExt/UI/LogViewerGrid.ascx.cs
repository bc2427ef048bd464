/*
 * Shows the system log in a grid whose paging, sorting and filtering run on the server. Each store
 * read builds a SysLog query from the requested page, the page size, the filters and the sort.
 * Without a client sort, the newest IDs come first. Grid filters become typed query conditions
 * joined with And. The total and the page rows are returned only when the query opens.
 */
using ValroVex;
using ValroVex.DB;
using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Web;
using System;
using ExtNet = Ext.Net;

namespace DocPortalExt.UI
{
    public class LogViewerGrid : BaseUserControl
    {
        protected MMGrid gridLog;
        protected ExtNet.Column colIdLog;
        protected ExtNet.DateColumn colData;
        protected ExtNet.Column colHost;
        protected ExtNet.Column colUtente;
        protected ExtNet.Column colDescrizione;
        protected ExtNet.Column colSeriale;
        protected ExtNet.Column colRecord;
        protected ExtNet.Column colFileName;
        protected ExtNet.Store storeLog;
        protected ExtNet.SplitButton cmdFilterLog;
        protected ExtNet.Menu menuLog;
        protected ExtNet.FormPanel pnlLogFilter;
        protected ExtNet.Button cmdLogClear;
        protected ExtNet.Button cmdLogConfirm;
        protected ExtNet.TextField txtLogId;
        protected ExtNet.TextField txtLogData;
        protected ExtNet.TextField txtLogHost;
        protected ExtNet.TextField txtLogUtente;
        protected ExtNet.TextField txtLogDescrizione;
        protected ExtNet.TextField txtLogSeriale;
        protected ExtNet.TextField txtLogRecord;
        protected ExtNet.TextField txtLogFileName;
        protected PageSizeChanger pagerLogViewer;

        #region Ext.Net Controls Events
        /// <summary>
        /// Used only when the client sends no sort. It orders rows by ID_LOG descending.
        /// </summary>
        private readonly ExtNet.DataSorter DEFAULT_SORT = new ExtNet.DataSorter
        {
            Direction = ExtNet.SortDirection.DESC,
            Property = "ID_LOG"
        };

        protected void OnStoreLogReadData(object sender, ExtNet.StoreReadDataEventArgs e)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    ExtNet.Store store = (sender as ExtNet.Store);
                    // The store's page size follows the requested limit, so a change made in the
                    // pager also applies to the query.
                    store.PageSize = e.Limit;
                    SysLog log = new SysLog
                    {
                        PageIndex = e.Page - 1,
                        PageSize = store.PageSize,
                        PageIndexBy = RecordsetPageIndexBy.Page,
                        Filter = GetLogFilter(e.Filter),
                        Sort = GetSortCondition(e.Sort.Length > 0 ? e.Sort : new ExtNet.DataSorter[]{ DEFAULT_SORT })
                    };
                    // If Open fails, the total and the data are left unset for this read.
                    if (log.Open())
                    {
                        e.Total = log.GetSourceCount(false);
                        this.storeLog.Data = log.Table;
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Builds one typed condition per recognized filter property and joins them with And. For
        /// example, filters on HOST and ID_LOG give a string condition and an int condition.
        /// Unknown properties are skipped, and no filters give an empty expression. After a
        /// failure, Fault.Catch handles it and the conditions built so far are still returned.
        /// </summary>
        private static string GetLogFilter(ExtNet.DataFilter[] filters)
        {
            QueryExpression result = new QueryExpression();
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    foreach (ExtNet.DataFilter filter in filters)
                    {
                        string dataIndex = filter.Property;
                        string value = filter.Value;
                        switch (dataIndex)
                        {
                            // Numeric columns are compared as int, DATA as DateTime, and the text
                            // columns as string.
                            case "ID_LOG":
                            case "RECORD":
                                result.And(QueryExpression.FromValues(typeof(int), dataIndex, value));
                                break;
                            case "DATA":
                                result.And(QueryExpression.FromValues(typeof(DateTime), dataIndex, value));
                                break;
                            case "HOST":
                            case "UTENTE":
                            case "DESCRIZIONE":
                            case "SERIALE":
                            case "FILENAME":
                                result.And(QueryExpression.FromValues(typeof(string), dataIndex, value));
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
            return result;
        }
        #endregion
    }
}
