/*
 * Stores a raw upload from the request body in the documents folder, creating the folder if it is
 * missing. The file name comes from the X-File-Name header after unescaping, and only the part
 * returned by Name() is used. An existing file with that name is deleted before the write. A JSON
 * FileUploadResponse is always written: success by default, failure when WriteFile returns false
 * or any step throws.
 */
using System;
using System.IO;
using System.Web;
using ValroVex;
using ValroVex.OS;
using Any = ValroVex.Any;

namespace DocPortalExt.Handlers
{
    public class UploadFileHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        #region Properties
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
        #endregion
        
        #region Methods: IHttpHandler
        /// <summary>
        /// Reads the stream to its end in chunks sized to its Length and collects them in memory;
        /// an empty body yields an empty array and so an empty file.
        /// </summary>
        private static byte[] StreamToByteArray(Stream input)
        {
            var buffer = new byte[input.Length];
            using (var stream = new MemoryStream())
            {
                int count;
                while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                    stream.Write(buffer, 0, count);
                return stream.ToArray();
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/json";
            var result = FileUploadResponse.SuccessResponse();
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    string fileName = context.Request.Headers["X-File-Name"];
                    PathItem dirPath = Global.PathDocument;
                    if (!dirPath.DirectoryExists())
                        dirPath.CreateDirectory();
                    // A missing header is treated as an empty name.
                    PathItem pfilePath = dirPath.Append(new PathItem(Uri.UnescapeDataString(fileName ?? "")).Name());

                    byte[] bytes = StreamToByteArray(context.Request.InputStream);
                    if (pfilePath.FileExists())
                        pfilePath.DeleteFile(true);

                    if (!WriteFile(pfilePath, bytes))
                        result = FileUploadResponse.FailureResponse();
                }
            }
            catch (Exception error)
            {
                Fault.Catch(error);
                result = FileUploadResponse.FailureResponse(error);
            }
            context.Response.Write(result.ToString());
        }
        #endregion
        
        #region Methods: Support
        /// <summary>
        /// FileMode.Create creates the file or truncates an existing one; an error is logged and
        /// reported as false instead of being thrown.
        /// </summary>
        private static bool WriteFile(string file, byte[] bytes)
        {
            bool ret = true;
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    using (var fs = new FileStream(file, FileMode.Create, FileAccess.Write))
                    {
                        fs.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (Exception error)
            {
                Fault.Catch(error);
                ret = false;
            }
            return ret;
        }
        #endregion
    }
}
