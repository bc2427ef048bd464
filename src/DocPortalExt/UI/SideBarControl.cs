using System;
using Ext.Net;
using ValroVex;

namespace DocPortalExt.UI
{
	/// <summary>
	/// Barra laterale dei master con intestazione: guida, dimensione del carattere, scelta del tema.
	/// </summary>
	public class SideBarControl : Panel
	{
		private static readonly string[][] s_items = {
			new[] { "SimpleHelpIcon", "Help", "Help" },
			new[] { "SimpleSmallLetter", "SmallLetter", "SmallChar" },
			new[] { "SimpleNormalLetter", "NormalLetter", "NormalChar" },
			new[] { "SimpleBigLetter", "BigLetter", "BigChar" },
			new[] { "SimpleThemeChoice", "Theme", "Theme" },
		};

		/// <summary>
		/// Mostra le icone delle voci.
		/// </summary>
		public bool ShowIcons { get; set; }

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			Border = false;
			Layout = "anchor";
			Cls = "mm-sidebar";
			foreach (string[] item in s_items)
			{
				var button = new Button { ID = "cmd" + item[1], Text = item[2].GetResourceString(), IconCls = ShowIcons ? item[0] : "", Anchor = "100%" };
				button.DirectEvents.Click.ExtraParams.Add(new Parameter("NameFunction", item[1]));
				button.DirectEvents.Click.Event += OnSideBarClick;
				Items.Add(button);
			}
		}

		private void OnSideBarClick(object sender, DirectEventArgs e)
		{
			var master = Page.Master as MasterPageBasePage;
			switch (e.ExtraParams["NameFunction"] ?? "")
			{
				case "Help":
					X.Js.Call("window.open", "http://www.caltevik.com/HELP/indicehelp.html");
					break;
				case "SmallLetter":
					master?.SaveNewFont(16);
					break;
				case "NormalLetter":
					master?.SaveNewFont(17);
					break;
				case "BigLetter":
					master?.SaveNewFont(19);
					break;
				case "Theme":
					master?.ShowThemeWindow();
					break;
			}
		}
	}
}
