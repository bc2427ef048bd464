using Ext.Net.Utilities;
using ValroVex;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.Web;
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace DocPortalExt
{
    public class BasePage : WPage
    {
        public bool IsConfigSet
        {
            get { return EDMCore.Config.CheckExists() && !SiteFunc.IsSiteAdministrator; }
        }

        public int FontSize
        {
            get
            {
                int result;

                if (IsConfigSet)
                    using (var user = Config)
                        result = user != null ? user.Utente.General.FontSize : 17;
                else
                    result = 17;

                return result;
            }
            set
            {
                if (IsConfigSet)
                    using (var user = Config)
                        user.Utente.General.FontSize = value;

                ChangeFont();
            }
        }

        protected EDMSettings Config
        {
            get { return IsConfigSet ? EDMCore.Config.Settings : null; }
        }

        protected WindowKind Windows
        {
            get { return ViewState["WindowsDynamic"].To<WindowKind>(WindowKind.None); }
            set { ViewState["WindowsDynamic"] = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            ChangeFont();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            var cookieBarCss = ResolveUrl("~/Content/css/jquery.cookiebar.css");

            var cookieBarJs = ResolveUrl("~/Scripts/jquery.cookiebar.js");

            if (RegisterStyle(cookieBarCss) && RegisterScript("CookiebarJS", cookieBarJs)) {
                ClientScript.RegisterClientScriptBlock(GetType(), "Cookiebar", @"
					$(document).ready(function () {{
						$.cookieBar({{
							message: '{0}<br />',
							acceptText: '{1}',
							fixed: true
						}});
					}});
				".FormatWith(System.Web.HttpUtility.JavaScriptStringEncode("CookieLawMessage".GetResourceString()), System.Web.HttpUtility.JavaScriptStringEncode("Agree".GetResourceString())), true);
            }
        }

        private void ChangeFont()
        {
            string path;
            switch (FontSize)
            {
                case 16:
                    path = ResolveUrl("~/Content/css/font_small.css");
                    break;
                case 19:
                    path = ResolveUrl("~/Content/css/font_big.css");
                    break;
                default:
                    path = ResolveUrl("~/Content/css/font_normal.css");
                    break;
            }
            var manager = Ext.Net.ResourceManager.GetInstance();
            if (manager != null)
                manager.RegisterClientStyleInclude("font", path);
        }

        protected bool RegisterScript(string key, PathItem path)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    ClientScript.RegisterClientScriptInclude(GetType(), key, path);

                    return true;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }

            return false;
        }

        protected bool RegisterStyle(PathItem path)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    var link = new HtmlGenericControl();
                    link.TagName = "link";
                    link.Attributes.Add("href", path);
                    link.Attributes.Add("rel", "stylesheet");
                    link.Attributes.Add("type", "text/css");
                    Header.Controls.Add(link);

                    return true;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }

            return false;
        }
    }
}
