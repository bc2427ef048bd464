/*
 * Backs a grid that drills down from dossiers to the folders of one dossier and then to the
 * documents of one folder. OnGridReadData reads DossierKind from the store parameters and calls
 * the matching loader, which fills the store and the count. It then sends the columns and model
 * fields to the client as metadata and rebuilds the filter form when the view kind changes. The
 * loaded Dossiers, Folders and Documents and the last view kind are kept in ViewState. Later
 * events act on that stored state: column resize and layout restore use Folders, and a documents
 * read looks up its folder row in Folders.
 */
using ValroVex;
using ValroVex.DB;
using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.OS;
using System;
using System.Collections.Generic;
using System.Data;
using ExtNet = Ext.Net;

namespace DocPortalExt.UI
{
    public class DossiersGrid : BaseUserControl
    {
        protected MMGrid gridFascicoli;
        protected ExtNet.Store storeFascioli;
        protected ExtNet.Button cmdLayoutDossier;
        protected ExtNet.Button cmdPrevFascicoli;
        protected ExtNet.SplitButton cmdFilterDossier;
        protected ExtNet.Menu menuDossier;
        protected SchedaFormPanel pnlFilterDossier;
        protected ExtNet.Button cmdClearFilter;
        protected ExtNet.Button cmdConfirmFilter;
        protected ExtNet.Button cmdViewDossier;
        protected ExtNet.Button cmdDownloadDossier;
        protected PageSizeChanger pagerDossiers;

        #region MMGrid
        /// <summary>
        /// Stores a resized width in the folder layout and saves it. The event is ignored for
        /// dossier and document views, for an empty label and when no open folder list is held. A
        /// missing Width arrives as -1. Any failure is passed to Fault.Catch and does not reach the
        /// client.
        /// </summary>
        protected void OnGridColumnResize(object sender, Ext.Net.DirectEventArgs e)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    string dossierKind = e.ExtraParams["DossierKind"].To<string>("dossiers");
                    string fieldLabel = e.ExtraParams["FieldLabel"].To<string>("");
                    int width = e.ExtraParams["Width"].To<int>(-1);
                    if (dossierKind != "folders" || fieldLabel.IsNullOrEmpty() ||
                        Folders == null || !Folders.IsOpen)
                        return;
                    // A label that matches no layout column returns null, and nothing is saved.
                    IColumnLayout layout = Folders.Layout[fieldLabel];
                    if (layout == null)
                        return;
                    layout.Width = width;
                    Folders.Layout.Save();
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
        }

        /// <summary>
        /// Only folder columns come from a stored layout, so only the folder view has a layout to
        /// reset.
        /// </summary>
        protected void OnGridRestoreLayout(object sender, Ext.Net.DirectEventArgs e)
        {
            string dossierKind = e.ExtraParams["DossierKind"].To<string>("dossiers");
            if (dossierKind == "folders" && Folders != null && Folders.IsOpen)
                Folders.Layout.Reset();
        }

        /// <summary>
        /// Instance lists that the dossiers and documents cases replace. The folders case does not
        /// reset them, so SetFoldersColumns appends to the lists as they were initialized for this
        /// control instance.
        /// </summary>
        private List<ExtNet.ColumnBase> m_columns = new List<ExtNet.ColumnBase>();
        private List<ExtNet.ModelField> m_fields = new List<ExtNet.ModelField>();
        protected void OnGridReadData(object sender, ExtNet.StoreReadDataEventArgs e)
        {
            // Missing parameters fall back to the dossier view, an empty serial and folder record
            // -1. Each of these makes its loader return null.
            string dossierKind = e.Parameters["DossierKind"].To<string>("dossiers");
            string dossierSerial = e.Parameters["DossierSerial"].To<string>("");
            int sysRecordFolder = e.Parameters["SysRecordFolder"].To<int>(-1);
            var fields = new List<SchedaFormField>();
            int count = 0;
            switch (dossierKind)
            {
                case "dossiers":
                    this.m_columns = new List<ExtNet.ColumnBase>
                    {
                        new ExtNet.Column
                        {
                            DataIndex = "ARCHIVIO",
                            Flex = 1,
                            MenuDisabled = true,
                            Text = StringExtension.GetResourceString("DossierList")
                        }
                    };
                    // SYS_SERIALE is carried in the model without a column, so every dossier row
                    // still holds its serial for the next drill-down.
                    m_fields = new List<ExtNet.ModelField>
                    {
                        new ExtNet.ModelField("SYS_SERIALE"),
                        new ExtNet.ModelField("ARCHIVIO")
                    };
                    fields.Add(new SchedaFormField
                    {
                        FieldLabel = "ARCHIVIO",
                        IsVisible = true,
                        DataType = typeof(string)
                    });
                    storeFascioli.Data = DossiersData(e, ref count);
                    break;
                case "folders":
                    storeFascioli.Data = FoldersData(e, dossierSerial, ref fields, ref count);
                    break;
                case "documents":
                    this.m_columns = new List<ExtNet.ColumnBase>
                    {
                        new ExtNet.Column
                        {
                            DataIndex = "DOCUMENTO",
                            Flex = 1,
                            MenuDisabled = true,
                            Text = "DOCUMENTO"
                        },
                        new ExtNet.Column
                        {
                            DataIndex = "ARCHIVIO",
                            Flex = 1,
                            MenuDisabled = true,
                            Text = "ARCHIVIO"
                        }
                    };
                    // SYS_SERIALE and SYS_RECORD have no columns, but they stay on each row so
                    // that a row keeps its archive identity.
                    m_fields = new List<ExtNet.ModelField>
                    {
                        new ExtNet.ModelField("DOCUMENTO"),
                        new ExtNet.ModelField("ARCHIVIO"),
                        new ExtNet.ModelField("SYS_SERIALE"),
                        new ExtNet.ModelField("SYS_RECORD", ExtNet.ModelFieldType.Int)
                    };
                    fields.AddRange(new SchedaFormField[]
                    {
                        new SchedaFormField
                        {
                            FieldLabel = "DOCUMENTO",
                            IsVisible = true,
                            DataType = typeof(string)
                        },
                        new SchedaFormField
                        {
                            FieldLabel = "ARCHIVIO",
                            IsVisible = true,
                            DataType = typeof(string)
                        }
                    });
                    storeFascioli.Data = DocumentData(e, sysRecordFolder, ref count);
                    break;
            }
            // Columns and fields travel as metadata, so the client grid reconfigures itself on
            // every read, including when it moves between view kinds.
            var meta = new ExtNet.MetaConfig();
            meta.Fields.AddRange(m_fields);
            meta.Columns.AddRange(this.m_columns);
            e.Total = count;
            e.MetaData = meta;
            // LastView defaults to "", so the first read always clears the form. For example,
            // LastView "dossiers" with a "folders" read empties the form, stores "folders",
            // rebuilds it and resets it. Reading another page of folders keeps the form and any
            // filter values typed into it.
            bool clearForm = this.LastView != dossierKind;
            if (clearForm)
            {
                pnlFilterDossier.RemoveAll();
                this.LastView = dossierKind;
            }
            this.pnlFilterDossier.CreateScheda(fields, clearForm);
            if (clearForm)
                this.pnlFilterDossier.Call("reset");
        }

        /// <summary>
        /// Finds the folder row by SYS_RECORD in the Folders held from the previous folder read. It
        /// loads that folder's document links and sorts and filters them in memory through
        /// DefaultView. The count is taken after filtering and before the page is cut, so the pager
        /// sees every matching row. A folder with no documents sends the grid back to page 1 of the
        /// folder view and shows a message. In that case, as with record -1, the method returns
        /// null.
        /// </summary>
        private DataTable DocumentData(ExtNet.StoreReadDataEventArgs e, int sysRecord, ref int count)
        {
            DataTable result = null;
            string folderKey = "SYS_RECORD=" + sysRecord;
            FascicoloRecord folder;
            if (sysRecord > -1 && ((folder = Folders.SelectRow(folderKey)) != null))
            {
                this.Documents = new ArchivioLinks();
                Documents.LoadDocumentiOf(folder);
                Documents.Table.DefaultView.Sort = GetSortCondition(e.Sort);
                Documents.Table.DefaultView.RowFilter = GetFilterCondition(e.Filter);
                if (Documents.Count > 0)
                {
                    count = Documents.Table.DefaultView.Count;
                    result = Documents.Table.DefaultView.ToTable().GetPagedTable(e.Page, e.Limit);
                }
                else
                {
                    // Setting these grid values before loadPage makes the reload ask for folders
                    // instead of re-entering the empty folder.
                    this.gridFascicoli.Set("SysRecordFolder", -1);
                    this.gridFascicoli.Set("DossierKind", "folders");
                    ExtNet.X.Msg.Show(new ExtNet.MessageBoxConfig
                    {
                        Buttons = ExtNet.MessageBox.Button.OK,
                        Closable = false,
                        Message = StringExtension.GetResourceString("EmptyFolder"),
                        Title = " "
                    });
                    gridFascicoli.Call("getStore().loadPage", 1);
                }
            }
            return result;
        }

        /// <summary>
        /// Paging, sorting and filtering are done by the query, not in memory. Ext.NET pages are
        /// 1-based and PageIndex is 0-based, so page 3 becomes index 2. With no client sort, rows
        /// are ordered by ARCHIVIO ascending. The count comes from GetSourceCount(false), and Table
        /// holds only the requested page.
        /// </summary>
        private DataTable DossiersData(ExtNet.StoreReadDataEventArgs e, ref int count)
        {
            DataTable result = null;
            QuerySort qsorter = new QuerySort();
            qsorter.Add("ARCHIVIO", QueryDirection.Asc);
            this.Dossiers = new DbElenco(EDMCore.Config, DbElencoType.Fascicoli)
            {
                PageIndex = e.Page - 1,
                PageSize = e.Limit,
                Sort = e.Sort.Length > 0 ? GetSortCondition(e.Sort) : qsorter,
                Filter = GetFilterCondition(e.Filter),
                PageIndexBy = RecordsetPageIndexBy.Page
            };
            if (this.Dossiers.Open())
            {
                // If Open fails, count stays 0 and the method returns null.
                count = this.Dossiers.GetSourceCount(false);
                result = this.Dossiers.Table;
            }
            return result;
        }

        /// <summary>
        /// Opens the folder list of the dossier named by serial, with the same paging conversion as
        /// the dossier view but no default sort. An empty serial returns null and leaves the
        /// previously stored Folders unchanged. The columns are built only after a successful Open,
        /// because they come from the opened list's layout.
        /// </summary>
        private DataTable FoldersData(ExtNet.StoreReadDataEventArgs e, string serial, ref List<SchedaFormField> fields, ref int count)
        {
            DataTable result = null;
            if (serial.IsNullOrEmpty())
                return null;
            this.Folders = new Fascicolo(DbElenco.GetItem(EDMCore.Config, serial, DbElencoType.Fascicoli),
                                         null)
            {
                PageIndex = e.Page - 1,
                PageSize = e.Limit,
                Sort = GetSortCondition(e.Sort),
                Filter = GetFilterCondition(e.Filter),
                PageIndexBy = RecordsetPageIndexBy.Page
            };
            if (this.Folders.Open())
            {
                SetFoldersColumns(ref fields);
                count = this.Folders.GetSourceCount(false);
                result = this.Folders.Table;
            }
            return result;
        }

        /// <summary>
        /// Builds grid columns and filter fields from the stored folder layout, in the layout's
        /// sorted order. Visible columns get a grid column, with the saved width and manual-width
        /// flag, and a filter field. Every column, hidden or not, gets a model field, so hidden
        /// values still reach the client.
        /// </summary>
        private void SetFoldersColumns(ref List<SchedaFormField> fields)
        {
            if (this.Folders == null || !this.Folders.IsOpen)
                return;
            this.Folders.EnableLayout();
            // The layout's font width is the measured width of the sample text "MI0".
            this.Folders.Layout.FontWidth = "MI0".StringWidth();
            var cols = this.Folders.Layout.Sorted();
            foreach (IColumnLayout col in cols)
            {
                if (col.IsVisible)
                {
                    ExtNet.ColumnBase column = col.GetColumnBase();
                    column.Width = col.Width;
                    // The flag is sent as the string "True" or "False".
                    column.CustomConfig.Add(new ExtNet.ConfigItem("isWidthSet", col.IsManualWidth.ToString()));
                    m_columns.Add(column);
                    fields.Add(new SchedaFormField
                    {
                        IsVisible = col.IsVisible,
                        FieldLabel = col.Column.ColumnName,
                        DataType = col.Column.DataType == typeof(System.DateTime) ? typeof(string) : col.Column.DataType
                    });
                }
                m_fields.Add(new ExtNet.ModelField(col.Column.ColumnName));
            }
        }
        #endregion

        #region ViewState
        /// <summary>
        /// Kept in ViewState so that later direct events and store reads in the same page can reach
        /// what an earlier read loaded. A missing entry reads as null.
        /// </summary>
        private ArchivioLinks Documents { get { return this.ViewState["Documents"].To(default(ArchivioLinks)); } set { this.ViewState["Documents"] = value; } }
        private DbElenco Dossiers { get { return this.ViewState["Dossiers"].To(default(DbElenco)); } set { this.ViewState["Dossiers"] = value; } }
        private Fascicolo Folders { get { return this.ViewState["Folders"].To(default(Fascicolo)); } set { this.ViewState["Folders"] = value; } }
        /// <summary>
        /// A missing entry reads as "", which never equals a view kind.
        /// </summary>
        private string LastView { get { return this.ViewState["LastView"].To(""); } set { this.ViewState["LastView"] = value; } }
        #endregion
    }
}
