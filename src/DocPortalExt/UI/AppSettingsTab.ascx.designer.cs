namespace DocPortalExt.UI
{
	public partial class AppSettingsTab
	{
		protected global::Ext.Net.TabPanel pnlTabSettings;
		protected global::DocPortalExt.UI.MMWindow wndAddNewPath;
		protected global::Ext.Net.FormPanel pnlNewPath;
		protected global::Ext.Net.Button cmdNewPathCancel;
		protected global::Ext.Net.Button cmdNewPathSave;
		protected global::Ext.Net.TextField txtNewPath;
		protected global::Ext.Net.TextField txtNewKey;
		protected global::Ext.Net.TextField txtNewAlias;
		protected global::DocPortalExt.UI.MMWindow wndActivation;
		protected global::Ext.Net.FormPanel pnlActivation;
		protected global::Ext.Net.Button cmdActiveCancel;
		protected global::Ext.Net.Button cmdActiveConfirm;
		protected global::Ext.Net.TextField txtActivationRequestCode;
		protected global::Ext.Net.TextField txtActivationKey;
		protected global::DocPortalExt.UI.MMWindow wndAlias;
		protected global::Ext.Net.FormPanel pnlChangeAlias;
		protected global::Ext.Net.Button cmdAliasCancel;
		protected global::Ext.Net.Button cmdAliasConfirm;
		protected global::Ext.Net.TextField txtChangeAlias;
		protected global::Ext.Net.FormPanel pnlSettingsPath;
		protected global::Ext.Net.MultiSelect lstPath;
		protected global::Ext.Net.TextField txtDbDescription;
		protected global::Ext.Net.TextField txtDbPath;
		protected global::Ext.Net.TextField txtDbSerial;
		protected global::Ext.Net.TextField txtDbAlias;
		protected global::Ext.Net.Button cmdDbAlias;
		protected global::Ext.Net.TextField txtDbActivation;
		protected global::Ext.Net.Button cmdDbActivation;
		protected global::Ext.Net.Button cmdDbRemove;
		protected global::Ext.Net.Button cmdDbAdd;
		protected global::Ext.Net.FormPanel pnlSettingsPassword;
		protected global::Ext.Net.Button cmdChangePassword;
		protected global::Ext.Net.TextField txtOldPassword;
		protected global::Ext.Net.TextField txtNewPassword;
		protected global::Ext.Net.TextField txtConfirmPassword;
		protected global::Ext.Net.Panel pnlSettingsMisc;
		protected global::Ext.Net.Button cmdGenerateKey;
		protected global::Ext.Net.Button cmdExportKey;
	}
}
