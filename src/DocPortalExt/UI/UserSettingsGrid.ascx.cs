/*
 * Shows the logged-in user's language and viewer layout in a property grid when the control
 * initialises, and saves the values sent back by the confirm event. GetUserValue starts from fixed
 * defaults and overwrites them only while a login is active; OnConfirmClick writes the values back
 * to the UI culture and EDM settings.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Ext.Net;

using ValroVex;

namespace DocPortalExt.UI
{
  using ValroVex.EDM;

  public partial class UserSettingsGrid : System.Web.UI.UserControl
  {
    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      UserSettingsData Data = GetUserValue();

      this.gridUserSettings.Source["Language"].Value          = Data.Language;
      this.gridUserSettings.Source["ViewPosition"].Value      = Data.ViewerPosition;
     }
    
    private class UserSettingsData
    {
      /// <summary>
      /// These defaults are returned unchanged when no login is active.
      /// </summary>
      public UserSettingsData()
      {
        this.Language = "it";
        this.ViewerPosition = "ThreePanels";

      }
      private string language;
      public string Language
      {
        get { return language; }
        set { language = value; }
      }

      private string viewerPosition;
      public string ViewerPosition
      {
        get { return viewerPosition; }
        set { viewerPosition = value; }
      }
    }

    protected void OnConfirmClick(object sender, DirectEventArgs e)
    {
      // These ExtraParams keys match the grid source names filled in OnInit.
      string NewUserLanguage          = e.ExtraParams["Language"].To<string>("it");
      string NewUserViewerPosition    = e.ExtraParams["ViewPosition"].To<string>("ThreePanels");

     try
     {

        using (Fault.ActionThrow(FaultSeverity.Warning))
          if (Global.IsLogin)
          {

            AppCore.UICulture = new CultureInfo(NewUserLanguage);

            // Enum.Parse throws for a name that EDMHorizontalLayout lacks; the catch below then
            // takes it, and the layout is not saved although the culture set above stays.
            using (EDMSettings Settings = EDMCore.Config.Settings)
            Settings.Utente.General.HorizontalLayout = Enum.Parse(typeof(EDMHorizontalLayout), NewUserViewerPosition).To<EDMHorizontalLayout>(EDMHorizontalLayout.TwoPanels);

          }

        }

      catch (Exception x)
      {
        Fault.Catch(x);
      }

    }

    private static UserSettingsData GetUserValue()    
    { 
      
      UserSettingsData Data = new UserSettingsData();

      try
      {
        using (Fault.ActionThrow(FaultSeverity.Warning))
         if (Global.IsLogin)
         {
           // Keeps the two-letter prefix, e.g. "it-IT" becomes "it"; a shorter culture name makes
           // Substring throw, leaving both defaults.
           Data.Language = AppCore.UICulture.Name.Substring(0, 2);
           
           using (EDMSettings Settings = EDMCore.Config.Settings)
           Data.ViewerPosition = Settings.Utente.General.HorizontalLayout.To<string>(null);

         }

      }
      catch (Exception x)
      {
        Fault.Catch(x);
      }

      return Data;

   }

  }

}
