/*
 * Master page whose layout has a centre content area and a footer. On init, after the base class
 * has run, it fills the footer labels with the version and company from AppCore.MainInfo.
 */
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
	[DirectMethodProxyID(IDMode = DirectMethodProxyIDMode.ClearIDPath)]
	public partial class WithoutEnvironment : MasterPageBasePage
	{
		#region Protected

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			lblVersion.Text = "Release " + AppCore.MainInfo.Version;
			lblCompany.Text = "powered by " + AppCore.MainInfo.Company;
		}

		#endregion
	}
}
