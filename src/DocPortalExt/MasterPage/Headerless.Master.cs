/*
 * Master page without header logos that adds a sidebar window. On init it schedules the sidebar
 * store binding for Page.Load and fills the exit link, the window template and the version footer.
 * On a non-admin first load it hides the application-settings and log-viewer rows. A sidebar click
 * hides the window and dispatches on the NameFunction parameter to the theme window, the help page
 * or SaveNewFont.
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
    public partial class Headerless : MasterPageBasePage
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The binding is deferred to Page.Load, so m_lstSideBar is read as it stands then
            // rather than at init.
            this.Page.Load += delegate
            {
                /* Carico i dati della Sidebar solo se non è in atto un Ajax Request (nel caso contrario sarò la web page
                 * che chiamerà la funzione di rebind)
                 */
                if (!X.IsAjaxRequest)
                {
                    storeSideBar.DataSource = m_lstSideBar;
                    storeSideBar.DataBind();
                }
            };

            lnkExit.Text = String.Format("{0} ({1})", StringExtension.GetResourceString("ExitText"), GetUsername());

            // Control template
            tplWindows.Html = ResourceMM.XTemplateWindows;

            lblVersion.Text = "Release " + AppCore.MainInfo.Version;
            lblCompany.Text = "powered by " + AppCore.MainInfo.Company;
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.IsPostBack && !IsUserAdmin())
            {
                // Each element found is both hidden and set to display:none; missing ids are
                // skipped.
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

        protected void OnHomeClick(object sender, DirectEventArgs e)
        {
            X.Redirect(this.ResolveUrl("~/Secure/DbBrowse.aspx"));
        }

        #region SideBar Event

        protected void OnSideBarClick(object sender, DirectEventArgs e)
        {
            // Nascondo la finestra
            hwndSideBar.Hide();

            // A missing parameter becomes an empty string and ends the handler. Names outside the
            // cases below also do nothing.
            string nameFunction = e.ExtraParams["NameFunction"] ?? "";
            if (nameFunction.IsNullOrEmpty()) return;

            switch (nameFunction)
            {
                case "Theme":
                    ShowThemeWindow();
                    break;

                case "Help":
                    // Opens the help page in a new browser window.
                    X.Js.Call("window.open", "http://www.caltevik.com/HELP/indicehelp.html");
                    break;

                    // Font Own
                case "SmallLetter":
                    // The three font entries pass 16, 17 and 19 to SaveNewFont.
                    SaveNewFont(16);
                    break;

                case "NormalLetter":
                    SaveNewFont(17);
                    break;

                case "BigLetter":
                    SaveNewFont(19);
                    break;
            }
        }

        #endregion
    }
}
