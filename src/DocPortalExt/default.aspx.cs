/*
 * Home page that only redirects: authenticated users go to the database browse page, and everyone
 * else goes to the forms login URL.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Compilation;

using ValroVex;
using ValroVex.Web;
using Ext.Net;
using Ext.Net.Data;

namespace DocPortalExt
{
	public partial class Default : BasePage
	{
        private const string MAIN_PAGE_URL = "~/Secure/DbBrowse.aspx";
        
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            // pagina home dell'applicazione
            string url = SiteFunc.IsUserAuthenticated
                             ? MAIN_PAGE_URL
                             : FormsAuthentication.LoginUrl;

			// endResponse false lets the request finish normally instead of aborting the thread.
			HttpContext.Current.Response.Redirect(url, false);
		}
	}
}
