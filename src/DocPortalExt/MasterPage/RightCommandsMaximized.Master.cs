using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using Ext.Net;



using ValroVex;
using ValroVex.OS;
using ValroVex.DB;

using ValroVex.EDM;

using System.Web.UI.WebControls;
using ValroVex.Teamportal;

namespace DocPortalExt.MasterPage
{
	[DirectMethodProxyID(IDMode=DirectMethodProxyIDMode.ClearIDPath)]
	public partial class RightCommandsMaximized : MasterPageBasePage
	{
		#region Protected

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			//
			//				Al page load devo re-impostare i dati!
			//				questo accade quando il popup delle impostazioni utente viene poi richiamato
			//				da un app diversa del MMPortal 
			//				il menu in questione (di servizio) viene infatti SEMPRE 
			//				caricato dall'applicazione predisposta allo smistamento (DbBrowse)
			//				ed in questo caso il controllo passa direttamente a queste finestre
			Page.Load += delegate
				{
					if (!Ext.Net.X.IsAjaxRequest)
					{
						storeSideBar.DataSource = m_lstSideBar;
						storeSideBar.DataBind();
					}

				};

			lblVersion.Text = "Release " + AppCore.MainInfo.Version;
			lblCompany.Text = "powered by " + AppCore.MainInfo.Company;

			//
			//				manteniamo la possibilità di poter reperire l'xtemplate da risorsa.
			tplWindows.Html = Resources.ResourceMM.XTemplateWindows;
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!IsPostBack && !IsUserAdmin())
			{
				Action<String> HideTR = (name) =>
					{
						var element = X.Get(name);
						if (element != null)
						{
							element.Hide();
							element.SetStyle("display", "none");
						}
					};

				HideTR("trAppsettings");
				HideTR("trLogViewer");
			}
		}

		protected void OnHomeClick(object sender, Ext.Net.DirectEventArgs e)
		{
			Ext.Net.X.Redirect(ResolveUrl("~/Secure/DbBrowse.aspx"));
		}

		protected void OnSideBarClick(object sender, Ext.Net.DirectEventArgs e)
		{
			hwndSideBar.Hide();

			String strNameFunction = e.ExtraParams["NameFunction"] ?? "";
			if (strNameFunction.IsNullOrEmpty())
				return;

			switch (strNameFunction)
			{
				case "Help":
					X.Js.Call("window.open", "http://help.example/HELP/indicehelp.html");
					break;

				case "SmallLetter":
					this.SaveNewFont(16);
					break;

				case "NormalLetter":
					this.SaveNewFont(17);
					break;

				case "BigLetter":
					this.SaveNewFont(19);
					break;

				case "Theme":
					this.ShowThemeWindow();
					break;
			}
		}
		

		#endregion
	}
}
