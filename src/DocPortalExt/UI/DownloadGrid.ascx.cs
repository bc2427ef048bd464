/*
 * Lists, for download, the files of the documents passed in through SysRecords. On load the file
 * list is built once, stored in ViewState and bound to the store. GetDocuments resolves each item
 * to its archive record, expands the record into its file paths and reads each file's size from
 * disk. A failure on one item is passed to Fault.Catch, and the loop moves on to the next item.
 */
using ValroVex;
using ValroVex.EDM;
using ValroVex.OS;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ExtNet = Ext.Net;
using ValroVex.Web;

namespace DocPortalExt.UI
{
    public class DownloadGrid : BaseUserControl
    {
        protected MMGrid gridDownload;
        protected ExtNet.Button cmdDownloadCancel;
        protected ExtNet.Button cmdDownloadConfirm;
        protected ExtNet.Column colName;
        protected ExtNet.Column colSize;
        protected ExtNet.Store storeDownload;

        #region MMGrid
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The list is built only when ViewState holds none. Later postbacks reuse it even if
            // SysRecords has changed.
            if (this.Documents == null)
                this.Documents = GetDocuments();
            this.storeDownload.DataSource = this.Documents;
        }
        #endregion

        #region ViewState
        private List<FileItem> Documents { get { return this.ViewState["Documents"].To(default(List<FileItem>)); } set { this.ViewState["Documents"] = value; } }
        #endregion

        #region Parameters
        /// <summary>
        /// Set from the page markup or client config. When nothing is stored, the getter returns a
        /// new empty list.
        /// </summary>
        [ExtNet.ConfigOption]
        [Category("DownloadFile")]
        [Description("Documenti scaricabili")]
        public List<DocumentItem> SysRecords
        {
            get { return this.ViewState["sysRecords"].To(new List<DocumentItem>()); }
            set { this.ViewState["sysRecords"] = value; }
        }
        #endregion

        #region Private
        private List<FileItem> GetDocuments()
        {
            var result = new List<FileItem>();
            // With no login, the list is empty and no archive is queried.
            if (EDMCore.Config == null || !EDMCore.Config.IsLogin)
                return result;
            foreach (DocumentItem item in SysRecords)
            {
                try
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        // A SYS_RECORD that does not convert becomes 0. A record that cannot be
                        // found is skipped.
                        ArchivioRecord archivio = ValroVex.EDM.Archivio.GetArchivioRecord(item.SYS_SERIALE, item.SYS_RECORD.To(0));
                        if (archivio == null)
                            continue;
                        PathItemCollection files = archivio.GetAllFilesPath(ArchivioGetFileLocation.Auto);
                        for (int i = 0; i < files.Count; i++)
                        {
                            PathItem file = files[i];
                            // Files added before a failure in the same item remain in the list.
                            // Size is the byte length as a string.
                            result.Add(new FileItem
                            {
                                Name = file.Name(true),
                                Size = new System.IO.FileInfo(file).Length.To<string>("0"),
                                SysRecord = archivio.SysRecord,
                                SysSeriale = archivio.SysSeriale,
                                Index = i
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    Fault.Catch(ex);
                }
            }
            return result;
        }
        #endregion
    }
}
