/*
 * Answers a DocFinder request, given a database serial, a user's login and password and a document
 * id, with a public URL to that document's PDF. DocumentRequest resolves the database among the
 * recent EDM entries, loads its EDM configuration from the shared path, validates the user through
 * ASP.NET Membership, then opens the archive row and exports its PDF into the document service
 * folder. The request object is filled in and returned as the response. Every outcome is reported
 * through OUTPUT.Errore, which stays empty on success.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using ValroVex;
using ValroVex.EDM;
using EDM = ValroVex.EDM;

namespace DocPortalExt
{
    /// <summary>
    /// ScriptService lets client script call this service with JSON as well as with SOAP.
    /// </summary>
    [WebService(Namespace = "http://www.softhouse.example/DocFinderWebService/2014/01")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class DocFinderWebService : System.Web.Services.WebService
    {
        /// <summary>
        /// EnableSession is needed because the method calls Session.Abandon before each of its
        /// three returns.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public DocFinderWebXML DocumentRequest(DocFinderWebXML docFinderWebXML)
        {
            ValroVex.Chrono timeTotale = new ValroVex.Chrono(true);
            string login = docFinderWebXML.INPUT.Login;
            string password = docFinderWebXML.INPUT.Password;

            // Errore is cleared first, so a value sent in by the caller is never echoed back and
            // an empty Errore in the response means the document was found.
            docFinderWebXML.OUTPUT.Errore = "";

            EDM.EDMRecent edmRecent = null;
            ValroVex.Chrono timeSearchRecent = new ValroVex.Chrono(true);
            using (ValroVex.Fault.ActionNone(ValroVex.FaultSeverity.Information))
            {
                using (EDM.EDMCoreSettings coreSettings = EDM.EDMCore.Settings)
                {
                    // The first recent entry whose DbSeriale matches ID_Database through
                    // EqualsNoCase wins; the break ignores any later duplicates.
                    EDM.EDMRecent[] recents = coreSettings.General.GetRecents(false);
                    foreach (EDM.EDMRecent recent in recents)
                    {
                        if (recent.DbSeriale.EqualsNoCase(docFinderWebXML.INPUT.ID_Database))
                        {
                            edmRecent = recent;
                            break;
                        }
                    }
                }
            }
            timeSearchRecent.Stop();
            ValroVex.Fault.DebugWrite("AC: DocumentRequest (Search recent): " + timeSearchRecent.Elapsed.ToAutoUnitString());
            if (edmRecent == null)
            {
                docFinderWebXML.OUTPUT.Errore = "database non trovato.";
                Session.Abandon();
                return docFinderWebXML;
            }

            ValroVex.Chrono timeSetEDMConfig = new ValroVex.Chrono(true);
            using (ValroVex.Fault.ActionNone(ValroVex.FaultSeverity.Information))
            {
                // The shared path of the matched entry selects the EDM configuration used by the
                // logging and archive calls below; CheckExists confirms it loaded before anything
                // else runs.
                Global.SetEDMConfig(edmRecent.SharedPath, ValroVex.Security.Encryptor.DefaultPassword);
                if (!EDM.EDMCore.Config.CheckExists())
                {
                    docFinderWebXML.OUTPUT.Errore = "metodo SetEDMConfig() fallito.";
                    Session.Abandon();
                    return docFinderWebXML;
                }
            }
            timeSetEDMConfig.Stop();
            ValroVex.Fault.DebugWrite("AC: DocumentRequest (SetEDMConfig): " + timeSetEDMConfig.Elapsed.ToAutoUnitString());

            ValroVex.Chrono timeValidateUser = new ValroVex.Chrono(true);
            bool isUserValid = Membership.ValidateUser(login, password);
            timeValidateUser.Stop();
            ValroVex.Fault.DebugWrite("AC: DocumentRequest (Validate user): " + timeValidateUser.Elapsed.ToAutoUnitString());
            // A failed login is logged and then falls through to the common Session.Abandon and
            // return, with only Errore set.
            if (!isUserValid)
            {
                docFinderWebXML.OUTPUT.Errore = "login fallito.";
                EDM.EDMCore.Config.LogEvent(EDM.SysLogDescrizione.LoginFailed);
            }
            else
            {
                ValroVex.Chrono timeLogEvent = new ValroVex.Chrono(true);
                EDM.EDMCore.Config.LogEvent(EDM.SysLogDescrizione.DocFinderLogin);
                timeLogEvent.Stop();
                ValroVex.Fault.DebugWrite("AC: DocumentRequest (Log event): " + timeLogEvent.Elapsed.ToAutoUnitString());

                // Credentials are blanked so the object sent back to the caller does not carry
                // them.
                docFinderWebXML.INPUT.Login = "";
                docFinderWebXML.INPUT.Password = "";

                docFinderWebXML.OUTPUT.DataOra = DateTime.Now;

                EDM.ArchivioRecord archivioRecord = null;
                ValroVex.Chrono timeArchivio = new ValroVex.Chrono(true);
                using (ValroVex.Fault.ActionNone(ValroVex.FaultSeverity.Information))
                {
                    // SYS_SERIALE selects the archive and SYS_RECORD its row. The row is copied so
                    // the record stays usable after the Archivio is disposed at the end of this
                    // block.
                    using (EDM.Archivio archivio = new EDM.Archivio(docFinderWebXML.INPUT.SYS_SERIALE))
                    {
                        if (archivio.OpenRowById(docFinderWebXML.INPUT.SYS_RECORD))
                        {
                            if (archivio.Row != null)
                                archivioRecord = archivio.Row.Copy();
                        }
                    }
                }
                timeArchivio.Stop();
                ValroVex.Fault.DebugWrite("AC: DocumentRequest (Open Archivio): " + timeArchivio.Elapsed.ToAutoUnitString());
                if (archivioRecord == null)
                    docFinderWebXML.OUTPUT.Errore = "documento non trovato.";
                else
                {
                    try
                    {
                        using (ValroVex.Fault.ActionThrow(ValroVex.FaultSeverity.Warning))
                        {
                            ValroVex.Chrono timeElaborazione = new ValroVex.Chrono(true);

                            ValroVex.OS.PathItem pathPDF = archivioRecord.GetFilePath(EDM.ArchivioGetFile.Pdf, EDM.ArchivioGetFileLocation.Auto);
                            // The PDF is exported into Global.PathDocumentService, replacing any
                            // existing file of the same name.
                            ValroVex.OS.PathItem cryptedPdf = archivioRecord.ExportFileTo(pathPDF, Global.PathDocumentService, EDM.ArchivioExportNameType.Complete, ValroVex.OS.PathOverwrite.Forced);

                            string httpRawUrl = HttpContext.Current.Request.RawUrl;
                            string httpUrl = HttpContext.Current.Request.Url.GetComponents(UriComponents.AbsoluteUri, UriFormat.SafeUnescaped);
                            string baseUrl = httpUrl.Replace(httpRawUrl, "");

                            docFinderWebXML.OUTPUT.NomeFile = baseUrl + SiteFunc.ReverseMapPath(cryptedPdf);
                            docFinderWebXML.OUTPUT.DescrFile = archivioRecord.SysDescr;

                            timeElaborazione.Stop();
                            ValroVex.Fault.DebugWrite("AC: DocumentRequest (Elaborazione documento): " + timeElaborazione.Elapsed.ToAutoUnitString());
                        }
                    }
                    catch (Exception ex)
                    {
                        docFinderWebXML.OUTPUT.Errore = ex.Message;
                        ValroVex.Fault.Catch(ex);
                    }
                }
            }
            Session.Abandon();
            timeTotale.Stop();
            ValroVex.Fault.DebugWrite("AC: DocumentRequest (totale): " + timeTotale.Elapsed.ToAutoUnitString());
            return docFinderWebXML;
        }
    }
}
