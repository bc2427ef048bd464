/*
 * Master page with header logos and the settings menu, without sidebar binding. On init it labels
 * the exit link with the user name, loads the window template and fills the version, company and
 * logo images, sending any failure there to Fault.Catch. On a non-admin first load the
 * application-settings and log-viewer rows are hidden. The home handler redirects to the database
 * browser.
 */
using System;
using System.Web.UI;
using Ext.Net;
using ValroVex;
using ValroVex.EDM;
using Resources;

namespace DocPortalExt.MasterPage
{
    [DirectMethodProxyID(IDMode = DirectMethodProxyIDMode.None)]
    public partial class Iconless : MasterPageBasePage
    {
        #region Eventi Override

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            lnkExit.Text = String.Format("{0} ({1})", StringExtension.GetResourceString("ExitText"), GetUsername());

            // Control template
            tplWindows.Html = ResourceMM.XTemplateWindows;

            try
            {
                // A throw in any step skips the later steps in this block.
                using (Fault.ActionThrow())
                {
                    lblVersion.Text = "Release " + AppCore.MainInfo.Version;
                    lblCompany.Text = "powered by " + AppCore.MainInfo.Company;

                    imgTitle.ImageUrl = GetLogoApplication();
                    logoTS.ImageUrl = GetLogoCustomer();

                    // The logo style class follows the configured base application.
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
                // Each element found is hidden and set to display:none; ids with no element are
                // skipped.
                Action<string> hideElement = delegate(string id)
                {
                    Element element = X.Get(id);
                    if (element != null)
                    {
                        element.Hide();
                        element.SetStyle("display", "none");
                    }
                };

                hideElement("trAppsettings");
                hideElement("trLogViewer");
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
