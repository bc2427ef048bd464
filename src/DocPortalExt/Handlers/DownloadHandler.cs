/*
 * Streams a document file to a logged-in user as an attachment. A path parameter names a file in
 * the documents folder and takes precedence. Otherwise a serial, a record number and a file index
 * select one of the record's files, which is first exported into the documents folder with forced
 * overwrite. Both routes end in Download, which logs the event and copies the file to the
 * response. Requests without login, for a missing record or file, or with an index out of range
 * get no body.
 */
using System;
using System.IO;
using System.Web;
using ValroVex;
using ValroVex.EDM;
using ValroVex.OS;

namespace DocPortalExt.Handlers
{
    public class DownloadHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        #region Properties
        public bool IsReusable
        {
            get
            {
                // False makes ASP.NET create a new instance for each request.
                return false;
            }
        }
        #endregion
        
        #region Methods: IHttpHandler
        public void ProcessRequest(HttpContext context)
        {
            //Per download contestuale
            int fileIndex = context.Request["index"].To<int>(0);
            // The defaults of -1 and "" mean no record was chosen, so the record route needs both
            // values set.
            int sysRecord = context.Request["record"].To<int>(-1);
            string sysSerial = context.Request["serial"].To<string>("");

            //Per download file non contestuale
            string strPathFile = context.Request["path"].To<string>("");
            //(solo i file esportati nella cartella dei documenti)
            if(!strPathFile.IsNullOrEmpty())
                strPathFile = Global.PathDocument.Append(new PathItem(HttpUtility.UrlDecode(strPathFile)).Name());

            var config = EDMCore.Config;
            if (config != null && config.IsLogin)
            {
                try
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        //Percorso file naon contestualizzato
                        if (!strPathFile.IsNullOrEmpty())
                            Download(context, strPathFile, sysSerial, sysRecord);
                        //Apertura rigo documentale
                        else if (sysRecord > -1 && !sysSerial.IsNullOrEmpty())
                        {
                            ArchivioRecord row = Archivio.GetArchivioRecord(sysSerial, sysRecord);
                            if (row == null) return;
                            PathItemCollection allpaths = row.GetAllFilesPath();
                            // Example: a record with two files and index 2 sends nothing.
                            if (allpaths.Count > fileIndex)
                            {
                                PathItem pFile = row.ExportFileTo(allpaths[fileIndex],
                                    Global.PathDocument,
                                    ArchivioExportNameType.Complete,
                                    PathOverwrite.Forced);
                                // The download is logged under the record's own serial and number.
                                Download(context, pFile, row.SysSeriale, row.SysRecord);
                            }
                        }
                    }
                }
                catch (Exception error)
                {
                    // Errors are logged through Fault.Catch and the response is left without a
                    // file.
                    Fault.Catch(error);
                }
            }
        }
        #endregion

        #region Methods: Support
        /// <summary>
        /// Returns silently when the path is not set or the file is missing; otherwise it logs the
        /// download before sending any byte.
        /// </summary>
        private static void Download(HttpContext context, PathItem path, string sysSeriale = "", int sysRecord = -1)
        {
            if (!path.IsSet || !path.FileExists())
                return;
            EDMCore.Config.LogEvent(SysLogDescrizione.DownloadDocumento, sysSeriale, sysRecord, path.Name(true));

            // Open the file and get the size
            var info = new FileInfo(path);
            int fileSizeRemaining = (int)info.Length;

            // Prepare the response
            context.Response.Clear();
            context.Response.Buffer = false;
            // With buffering off, each 1024-byte chunk is sent as it is written instead of holding
            // the whole file in memory.
            context.Response.BufferOutput = false;
            context.Response.ClearHeaders();
            context.Response.ContentType = "application/octet-stream";
            context.Response.AppendHeader("content-length", fileSizeRemaining.ToString());
            context.Response.AddHeader("Content-Disposition",
                "attachment; filename=\"{0}\"".With(path.Name(true)));

            // Transfer the file in bytes to the client
            var bufferToRead = new byte[1024];
            using (Stream outStream = context.Response.OutputStream)
            using (Stream inStream = File.OpenRead(path))
            {
                int bytesRead;
                // Stops at end of file or once the announced length has been sent, so no more
                // bytes than content-length are written.
                while (fileSizeRemaining > 0 && (bytesRead = inStream.Read(bufferToRead, 0, bufferToRead.Length)) > 0)
                {
                    outStream.Write(bufferToRead, 0, bytesRead);
                    fileSizeRemaining -= bytesRead;
                }
            }
        }
        #endregion
    }
}
