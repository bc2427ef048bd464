/*
 * Master page with header logos, a version footer and a settings menu. On init it labels the exit
 * link with the current user's name, loads the window template and fills the version, company and
 * logo images, sending any failure in those steps to Fault.Catch. On a non-admin first load it
 * hides the application-settings and log-viewer rows. The home handler redirects to the database
 * browser.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Ext.Net;
using ValroVex;
using ValroVex.EDM;
using Resources;

namespace DocPortalExt.MasterPage
{
    [DirectMethodProxyID(IDMode = DirectMethodProxyIDMode.None)]
    public partial class Default : MasterPageBasePage
    {
        #region Eventi Override

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The exit link shows the ExitText resource followed by the user name in parentheses.
            lnkExit.Text = String.Format("{0} ({1})", StringExtension.GetResourceString("ExitText"), GetUsername());
            
            // Control template
            tplWindows.Html = ResourceMM.XTemplateWindows;

            try
            {
                using (Fault.ActionThrow())
                {
                    lblVersion.Text = "Release " + AppCore.MainInfo.Version;
                    lblCompany.Text = "powered by " + AppCore.MainInfo.Company;

                    imgTitle.ImageUrl = GetLogoApplication();
                    logoTS.ImageUrl = GetLogoCustomer();

                    // The logo style class depends on the configured base application.
                    logoTS.Cls = (EDMCore.BaseApp == EDMBaseApp.ArchiMedia) ? "imgLogoArchiMedia" : "imgLogoArchivia";
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }


        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.IsPostBack && !IsUserAdmin())
            {
                // Each element found is both hidden and given display:none; an id with no matching
                // element is skipped.
                Action<string> removeElement = delegate(string name)
                {
                    Element el = X.Get(name);
                    if (el != null)
                    {
                        el.Hide();
                        el.SetStyle("display", "none");
                    }
                };

                removeElement("trAppsettings");
                removeElement("trLogViewer");
            }
        }
        #endregion

        #region Metodi e funzioni private

        protected void OnHomeClick(object sender, DirectEventArgs e)
        {
            X.Redirect(this.ResolveUrl("~/Secure/DbBrowse.aspx"));
        }

        #endregion
    }
}
