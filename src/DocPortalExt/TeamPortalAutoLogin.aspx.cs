/*
 * Signs in a user who arrives from a team portal with an encrypted request. On first load, the
 * request is decrypted with an RSA key file, and the resulting page, portal session and username
 * go into session state, along with an optional "db" query value. The finally block then loads EDM
 * settings from the recent entry matching that value, validates the user, sets a persistent forms
 * cookie, optionally builds a theme from the portal preferences, and redirects to DbBrowse. Every
 * failure is reported through lblResponse. The three static helpers turn portal theme descriptions
 * into theme names.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ValroVex;
using ValroVex.Web;
using Ext.Net;
using System.Collections.Specialized;
using ValroVex.EDM;
using ValroVex.Teamportal;
using ValroVex.Teamportal.XmlData;
using ValroVex.Teamportal.XmlSession;
using Newtonsoft.Json;
using Utility = Ext.Net.Utilities.Utility;

namespace DocPortalExt
{
    public class TeamPortalAutoLogin : WPage
    {
        protected HtmlForm frmAutoLogin;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.TextBox lblResponse;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only the first GET does the login; postbacks of this page skip it.
            if (!Page.IsPostBack)
            {
                #region variabili temporanee
                String username = null;
                // Stays empty when the query has no "db" value, so the recent-entry lookup below
                // then compares DbSeriale against "".
                String gateway_edm = "";
                Boolean isDecrypted = false;
                sessione tpsession = null;
                #endregion

                #region blocco-rollback
                try
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        TeamExchange te = new TeamExchange();
                        string pathrsa_in = Server.MapPath(ResolveUrl("~/App_Data/RSAExchangeKeys.xml"));
                        page pageTP;
                        // isDecrypted becomes true only if this call returns true, which gates all
                        // of the login work in the finally block.
                        isDecrypted = te.DecryptHttpRequest(pathrsa_in, Request, out pageTP, out tpsession, out username);

                        if (isDecrypted)
                        {
                            Session["pageTP"] = pageTP;
                            Session["sessioneTP"] = tpsession;
                            Session["utenteLogin"] = username;
                            //verifica se c'è db come get
                            NameValueCollection coll;

                            coll = Request.QueryString;

                            // The session key dbTP is written only when "db" is present and
                            // non-empty.
                            if (!coll["db"].IsNullOrEmpty())
                            {
                                gateway_edm = coll["db"];
                                Session["dbTP"] = gateway_edm;
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    lblResponse.ForeColor = System.Drawing.Color.Red;
                    lblResponse.Text = "Error: " + ex.Message;
                    // The finally block still runs after this. If the decrypt step threw,
                    // isDecrypted is still false, so the "Error:" text is replaced by the "Wrong
                    // request" message.
                    Fault.Catch(ex);
                }

                finally
                {

                    // Runs whether or not the try block threw, and acts only on a decrypted
                    // request.
                    if (isDecrypted)
                    {
                        EDMRecent recentEDM = null;
                        using (EDMCoreSettings ecr = EDMCore.Settings)
                        {
                            //getting path
                            foreach (EDMRecent edr in ecr.General.GetRecents()) if (edr.DbSeriale == gateway_edm) recentEDM = edr;
                        }
                        // With no matching recent, recentEDM is null and PathItem.Empty is passed.
                        // SetEDMConfig reports a problem by returning an exception, not by
                        // throwing one.
                        Exception eDocError = Global.SetEDMConfig(recentEDM?.SharedPath ?? ValroVex.OS.PathItem.Empty, "");
                        // A non-null result stops the login: the user is not validated and there
                        // is no redirect.
                        if (eDocError != null)
                        {

                            lblResponse.ForeColor = System.Drawing.Color.Red;
                            lblResponse.Text = eDocError.Message;
                        }

                        //validating account
                        else if (ValidateUser(username))
                        {
                            //Authenticating user
                            FormsAuthentication.SetAuthCookie(username, true);

                            // This is logged only after the auth cookie has been set.
                            ValroVex.EDM.EDMCore.Config.LogEvent(ValroVex.EDM.SysLogDescrizione.TeamPortalLogin, null, -1, null);

                            // A newlook value of 1 or more turns on the portal theme. tpsession
                            // was filled by the successful decrypt.
                            if (tpsession.xmlsessione.preferenze.newlook.Int32() >= 1)
                            {
                                string tpheader = tpsession.xmlsessione.preferenze.newlook_headers.name_headers;
                                string tpinterface = tpsession.xmlsessione.preferenze.newlook_interface.name_interface;
                                string tpselection = tpsession.xmlsessione.preferenze.newlook_activearea.name_activearea;

                                ValroVex.Theme th = new ValroVex.Theme();
                                // The base is set first, then the interface, then the selection.
                                // Each is found by the name mapped from its portal description.
                                th.BaseByName(BaseByDescription(tpheader));
                                th.InterfaceByName(InterfaceByDescription(tpinterface));
                                th.SelectionByName(SelectionByDescription(tpselection));
                                SiteFunc.TeamPortalTheme = th.FullName;
                            }

                            // This flag is set only on a successful login, just before the
                            // redirect.
                            Session["IsTeamPortal"] = true;
                            //continue redirect
                            Response.Redirect(ResolveUrl("~/Secure/DbBrowse.aspx"), false);
                        }
                        else
                        {
                            //login failed
                            ValroVex.EDM.EDMCore.Config.LogEvent(ValroVex.EDM.SysLogDescrizione.LoginFailed, null, -1, null);
                        }
                    }
                    else
                    {
                        lblResponse.ForeColor = System.Drawing.Color.Red;
                        lblResponse.Text = "Wrong request: you are not authenticated.";
                    }

                }
                #endregion
            }
        }

        // validazione dell'account: un utente non registrato o una password errata sono detti nella pagina
        private bool ValidateUser(string username)
        {
            // The password checked is the encrypted username, not a value from the request. Only a
            // UtentiException is turned into a message and false; any other exception propagates
            // to the caller.
            try { return Membership.ValidateUser(username, username.Encrypt()); }
            catch (UtentiException ex)
            {
                lblResponse.ForeColor = System.Drawing.Color.Red;
                lblResponse.Text = ex.Message;
                return false;
            }
        }

        //metodi di convert teampo to with nla
        private static String BaseByDescription(String descr)
        {
            // Returns "" when no base has the description. If several match, the last one wins.
            String ret = "";
            ValroVex.Theme th = new ValroVex.Theme();
            foreach (ValroVex.ThemeBase tb in th.AllowedBases)
            {

                if (tb.Description == descr)
                    ret = tb.Name;
            }
            return ret;
        }

        private static String InterfaceByDescription(String descr)
        {
            String ret = "";
            ValroVex.Theme th = new ValroVex.Theme();
            // Interfaces are searched under every allowed base. A description shared across bases
            // resolves to the last interface met, whatever base is set.
            foreach (ValroVex.ThemeBase tb in th.AllowedBases)
            {
                foreach (ValroVex.ThemeInterface ti in tb.AllowedInterfaces)
                {
                    if (ti.Description == descr)
                        ret = ti.Name;
                }
            }

            return ret;
        }

        private static String SelectionByDescription(String descr)
        {
            String ret = "";
            ValroVex.Theme th = new ValroVex.Theme();
            foreach (ValroVex.ThemeBase tb in th.AllowedBases)
            {
                foreach (ValroVex.ThemeInterface ti in tb.AllowedInterfaces)
                {
                    // The selection search goes three levels deep: base, then interface, then
                    // selection. As with the other helpers, the result is "" on no match and the
                    // last match on several.
                    foreach (ValroVex.ThemeSelection ts in ti.AllowedSelections)
                    {
                        if (ts.Description == descr)
                            ret = ts.Name;
                    }
                }
            }
            return ret;
        }
    }
}
