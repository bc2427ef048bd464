/*
 * Guards files served through this handler. For the listed HTTP verbs, the requested path is
 * mapped to a file on disk and sent only to administrators, while every other user is redirected
 * to the login page. The content type is text/xml for existing .xml files and null otherwise;
 * after that the file is transmitted and the response is ended.
 */
using System.IO;
using System.Web;
using System.Web.Security;

namespace DocPortalExt.Handlers
{
    public class FileProtectionHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        #region Properties
        public bool IsReusable
        {
            get
            {
                // Reuse across requests works because the handler holds no instance fields.
                return true;
            }
        }
        #endregion

        #region Methods: IHttpHandler
        /// <summary>
        /// Gestione HttpVerb su file database
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/xml";
            switch (context.Request.HttpMethod)
            {
                case "DELETE":
                case "HEAD":
                case "METHOD":
                case "OPTIONS":
                case "POST":
                case "PUT":
                case "TRACE":
                case "GET":
                    string strFile = context.Server.MapPath(context.Request.FilePath);
                    if (SiteFunc.IsUserAdmin)
                        SendContentTypeAndFile(context, strFile);
                    else
                        FormsAuthentication.RedirectToLoginPage();
                    break;
                default:
                    // Verbs not in the list get an empty reply whose content type is text/xml.
                    break;
            }
        }

        private static string GetContentType(string filename)
        {
            string strReturn = null;
            var fileInfo = new FileInfo(filename);
            if (fileInfo.Exists)
            {
                // The leading dot of the extension is removed and the rest lower-cased, so
                // "Data.XML" yields "xml".
                switch (fileInfo.Extension.Remove(0, 1).ToLower())
                {
                    case "xml":
                        strReturn = "text/xml";
                        break;
                }
                return strReturn;
            }
            return null;
        }

        private static void SendContentTypeAndFile(HttpContext context, string strFile)
        {
            context.Response.ContentType = GetContentType(strFile);
            context.Response.TransmitFile(strFile);
            // End stops the request right after the file is queued, so nothing else is written
            // after it.
            context.Response.End();
        }
        #endregion
    }
}
