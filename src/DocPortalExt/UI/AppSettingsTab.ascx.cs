/*
 * Manages the web admin password, the list of recent database paths kept in the settings, their
 * aliases and activation codes, and the exchange RSA key files. The path list is rebuilt from the
 * settings on every load. Handlers that change the recents rebuild it again with a re-render, so
 * the client sees the change. Selecting a path fills the detail fields through SelectRecentByPath.
 * Handlers read their inputs from the direct event's extra parameters, with an empty string when a
 * value is missing.
 */
using Ext.Net;
using ValroVex;
using ValroVex.DB;
using ValroVex.EDM;
using ValroVex.OS;
using ValroVex.Teamportal;
using System;
using System.Web;
using System.Web.UI;

namespace DocPortalExt.UI
{
	public partial class AppSettingsTab : System.Web.UI.UserControl
	{
		#region Overridden

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			// Runs on every load, direct events included, so the list mirrors the current recents.
			CompileList();
		}

		#endregion

		#region Handlers

		protected void OnChangePasswordClick(object sender, DirectEventArgs e)
		{
			string old = e.ExtraParams["Old"].To<String>("");
			string newPsw = e.ExtraParams["New"].To<String>("");
			string confirm = e.ExtraParams["Confirm"].To<String>("");

			// If any field is empty, the request ends without a message.
			if (old.IsNullOrEmpty() || newPsw.IsNullOrEmpty() || confirm.IsNullOrEmpty())
				return;

			if (confirm != newPsw)
			{
				X.Msg.Alert("", "ConfirmPswNotMatch".GetResourceString()).Show();
				return;
			}

			// The success alert waits on this flag until the settings scope and the catch have
			// finished.
			bool passwordChanged = false;
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				using (var cfg = EDMCore.Settings)
				{
					string current = cfg.General.WebAdmin.Password;
					// Checks the typed old password against the stored value. Only when it matches
					// is the new password hashed and written.
					if (!WUserProvider.IsAdminPassword(old, current))
					{
						X.Msg.Alert("", "PasswordNotMatch".GetResourceString()).Show();
					}
					else
					{
						current = WUserProvider.HashAdminPassword(newPsw);
						cfg.General.WebAdmin.Password = current;
						passwordChanged = true;
					}
				}
			}
			catch(Exception err)
			{
				Fault.Catch(err);
			}

			if (passwordChanged)
				X.Msg.Alert("", "PasswordChangedSuccess".GetResourceString()).Show();

		}

		protected void OnConfirmAliasClick(object sender, DirectEventArgs e)
		{
			string path = e.ExtraParams["Path"] ?? "";
			if (path.IsNullOrEmpty())
				return;

			using (var cfg = EDMCore.Settings)
			{
				// A path with no recent entry changes nothing. A missing alias is saved as an
				// empty string.
				var ris = cfg.General.GetRecent(path);
				if (ris != null)
				{
					ris.Alias = e.ExtraParams["Alias"] ?? "";
					cfg.General.UpdateRecent(ris);
					CompileList(true);
				}
			}
		}

		protected void OnGenerateKeysClick(object sender, DirectEventArgs e)
		{
			PathItem keyPath = HttpContext.Current.Server.MapPath("~/App_Data/RSAExchangeKeys.xml");
			PathItem publicPath = HttpContext.Current.Server.MapPath("~/PublicKey/RSAPublicKey.xml");

			// Both files are deleted before generating. The public key is then exported from the
			// freshly saved key file, so the export must follow SaveRSAkeys.
			keyPath.DeleteFile(true);
			publicPath.DeleteFile(true);

			TeamExchange exchange = new TeamExchange();
			exchange.SaveRSAkeys(keyPath);
			exchange.ExportRSApublicKey(keyPath, publicPath);
		}

		protected void OnPathActivevateClick(object sender, DirectEventArgs e)
		{
			var key = e.ExtraParams["Key"] ?? "";
			var path = e.ExtraParams["Path"] ?? "";

			using (var edm = new EDMConfig())
			{
				edm.Init(path);

				if (key.IsNullOrEmpty())
				{
					X.Msg.Alert("", "DbKeyRequired".GetResourceString()).Show();
				}
				else
				{
					// Tests activation on a throwaway EDMRecent built from the path's shared path
					// and serial plus the typed key. The key is written with UpdateRecent only
					// when IsActivated is true.
					Func<bool> beginAction = () =>
					{
						var test = new EDMRecent()
						{
							SharedPath = edm.SharedPath,
							DbSeriale = edm.DbSeriale,
							ActivationKey = key,
						};
						return test.IsActivated;
					};

					if (!beginAction())
					{
						X.Msg.Alert("", "DbWrongActivationCode".GetResourceString()).Show();
					}
					else
					{
						edm.UpdateRecent(key, null);
						X.Msg.Alert("", "DbActivationCodeSuccess".GetResourceString()).Show();
					}
				}
			}

			// Runs after both success and failure, refreshing the detail fields for the path.
			SelectRecentByPath(path);
		}

		protected void OnPathAddClick(object sender, DirectEventArgs e)
		{
			string newAlias = e.ExtraParams["Alias"] ?? "";
			string newKey = e.ExtraParams["Key"] ?? "";
			PathItem path = e.ExtraParams["Path"] ?? "";
			
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					// Three exclusive outcomes: an empty path, a duplicate path, or a new path
					// that is stored only when its engine is Sql.
					if (!path.IsSet)
						X.Msg.Alert("", "DbPathEmpty".GetResourceString()).Show();

					// non far inserire path già presenti
					else if (IsPathExist(path))
						X.Msg.Alert("", "PathExist".GetResourceString()).Show();

					else
					{
						using (EDMConfig cfgEdm = new EDMConfig())
						{
							cfgEdm.Init(path);

							if (cfgEdm.Engine != DatabaseEngine.Sql)
							{
								X.Msg.Alert("", "DBAccessError".GetResourceString()).Show();
							}
							else
							{
								cfgEdm.UpdateRecent(newKey, newAlias);
							}
						}
					}
				}
			}
			catch (Exception err)
			{
				Fault.Catch(err);
			}

			// Rebuilds the list even after an alert or a caught error.
			CompileList(true);
		}

		protected void OnPathChange(object sender, DirectEventArgs e)
		{
			string path = e.ExtraParams["Path"].To<String>("");
			if (!path.IsNullOrEmpty())
			{
				SelectRecentByPath(path);
			}
			else
			{
				ClearTextbox();
				cmdDbActivation.Disable();
			}

		
			// The alias and remove buttons are enabled only while a path is selected.
			cmdDbAlias.Call("setDisabled", path.IsNullOrEmpty());
			cmdDbRemove.Call("setDisabled", path.IsNullOrEmpty());
		}

		protected void OnPathRemoveClick(object sender, DirectEventArgs e)
		{
			string path = e.ExtraParams["Path"].To<String>("");
			if (path.IsNullOrEmpty())
				return;

			using (var edmCfg = EDMCore.Settings)
			{
				edmCfg.General.RemoveRecent(path);
			}

			ClearTextbox();
			CompileList(true);
		}

		#endregion

		#region Private

		private void ClearTextbox()
		{
			// Values are cleared through client calls, so the change reaches the browser during a
			// direct event.
			txtDbDescription.Call("setValue", "");
			txtDbPath.Call("setValue", "");
			txtDbSerial.Call("setValue", "");
			txtDbAlias.Call("setValue", "");
			txtDbActivation.Call("setValue", "");
			txtActivationRequestCode.Call("setValue", "");

		}


		private void CompileList(bool reRender = false)
		{
			//
			// Teamportal V2.0:
			// - Escludere i Teamportal
			lstPath.Items.Clear();
			// Items are cleared first, so repeated calls do not duplicate entries. Each item shows
			// the description resolved with the serial through ValidString, and carries the shared
			// path as its value.
			using (var cfg = EDMCore.Settings)
			{
				foreach (var el in cfg.General.GetRecents(false))
				{
					lstPath.Items.Add(new ListItem(
						el.Descrizione.ValidString(el.DbSeriale),
						el.SharedPath));
				}
			}
			// Only direct-event callers need the re-render; the first load renders the list
			// normally.
			if (reRender)
				lstPath.ReRender();
		}

		static bool IsPathExist(string path)
		{
			bool bExist = false;
			// If reading the settings fails inside Fault.Try, bExist stays false and the path
			// counts as new. The loop stops at the first recent whose shared path equals the input
			// as a PathItem.
			Fault.Try(() =>
			{
				using (var cfg = EDMCore.Settings)
				{
					var list = cfg.General.GetRecents(false);
					for (int i = 0; i < list.Length; i++)
					{
						var el = list[i];
						if (el.SharedPath.Equals((PathItem)path))
						{
							bExist = true;
							break;
						}
					}
				}

			});
			return bExist;
		}

		private void SelectRecentByPath(string path)
		{
			using (var cfg = EDMCore.Settings)
			{
				// An unknown path leaves the fields as they were.
				var ris = cfg.General.GetRecent(path);
				if (ris != null)
				{
					txtDbDescription.Text = ris.Descrizione;
					txtDbPath.Text = ris.SharedPath;
					txtDbSerial.Text = ris.DbSeriale;
					txtDbAlias.Text = ris.HasAlias ? ris.Alias : "";

					// Disables the activation button once the entry is activated. The status text
					// and the request code come from the same entry.
					cmdDbActivation.Call("setDisabled", (ris.IsActivated));
					txtDbActivation.Text = !ris.IsActivated
						? "PathNotActivated".GetResourceString()
						: "PathActivated".GetResourceString();

					txtActivationRequestCode.Text = ris.ActivationRequest;
				}
			}

		}

		#endregion
	}
}
