/*
 * Shows the logout confirmation page. It applies the theme before init and fills the hidden
 * cookie-law texts. On load it sets the page title, the session-terminated message and the text of
 * the link for signing in again, all from localized resources.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Ext.Net;
using ValroVex.EDM;
using ValroVex;
using ValroVex.Web;
using Resources;

namespace DocPortalExt
{
	public partial class Logout : System.Web.UI.Page
	{
		#region Eventi override

		protected override void OnPreInit(EventArgs e)
		{
			this.SetTheme();

			base.OnPreInit(e);
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Set Cookie law popup msg
			cookieLawMsg.Text = StringExtension.GetResourceString("CookieLawMessage");
			cookieLawAgree.Text = StringExtension.GetResourceString("Agree");
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.Title = EDMCore.BaseTitle;

			lblExecuted.Text = StringExtension.GetResourceString("SessionTerminated");
			lnkLogin.Text = StringExtension.GetResourceString("RerunAccess");
		}

		#endregion
	}
}
