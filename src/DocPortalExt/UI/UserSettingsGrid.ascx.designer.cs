namespace DocPortalExt.UI
{
  public partial class UserSettingsGrid
  {
    protected global::Ext.Net.PropertyGrid gridUserSettings;

    protected global::Ext.Net.Button cmdUSettingsCancel;

    protected global::Ext.Net.Button cmdUSettingsConfirm;
  }
}
