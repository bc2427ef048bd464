/*
 * A user control for choosing the application theme on three levels: base (shown with a header
 * image), interface and selection, each in its own grid. After render, the grids are filled from
 * the configured theme and its stored indices are selected. Choosing a base reloads the interface
 * grid, and choosing an interface reloads the selection grid; both then select their first row.
 * Confirming builds a Theme from the three chosen names, stores it in EDMCore.Config and
 * ThemeManager, and reloads the page. Every handler passes its exceptions to Fault.Catch.
 */
using Ext.Net;
using ValroVex;
using System;
using System.Collections.Generic;
using System.Linq;
using ValroVex.EDM;

namespace DocPortalExt.UI
{
  public class ThemePanel : BaseUserControl
  {
    #region Controls
    protected Ext.Net.Panel pnlTheme;
    protected Ext.Net.Button cmdThemeCancel;
    protected Ext.Net.Button cmdThemeConfirm;
    protected Ext.Net.Label lblInstruction;
    protected Ext.Net.Image imgHeader;
    protected Ext.Net.GridPanel gridHeader;
    protected Ext.Net.Store storeHeader;
    protected Ext.Net.GridPanel gridInterface;
    protected Ext.Net.Store storeInterface;
    protected Ext.Net.GridPanel gridSelection;
    protected Ext.Net.Store storeSelection;
    #endregion
    #region Protected Events
    /// <summary>
    /// The client sends the three chosen names as extra parameters.
    /// </summary>
    protected void OnConfirmThemeClick(object sender, DirectEventArgs e)
    {
      try
      {
        using (Fault.ActionThrow(FaultSeverity.Warning))
        {
          string themeName = e.ExtraParams["BaseName"].To("");
          string interfaceName = e.ExtraParams["InterfaceName"].To("");
          string selectionName = e.ExtraParams["SelectionName"].To("");

          // This return leaves the method entirely, so the reload below is also skipped when any
          // name is missing.
          if (themeName.IsNullOrEmpty() || interfaceName.IsNullOrEmpty() || selectionName.IsNullOrEmpty())
            return;

          // Names are applied base first, then interface, then selection; GetSelectionItems also
          // sets base and then interface before it reads AllowedSelections.
          Theme theme = new Theme();
          theme.BaseByName(themeName);
          theme.InterfaceByName(interfaceName);
          theme.SelectionByName(selectionName);

          // The same Theme instance goes to both the configuration and ThemeManager.
          EDMCore.Config.Theme = theme;
          ThemeManager.Theme = theme;
        }
      }
      catch (Exception ex)
      {
        Fault.Catch(ex);
      }

      // Placed after the try/catch, so the page reloads even when applying the theme threw.
      X.Reload();
    }

    protected void OnControlAfterRender(object sender, DirectEventArgs e)
    {
      try
      {
        using (Fault.ActionThrow(FaultSeverity.Warning))
        {

          string themeName;
          string interfaceName;

          Theme currentTheme = EDMCore.Config.Theme;

          themeName = currentTheme.Base.Name;
          // The interface name comes from the base's allowed interfaces, using the theme's stored
          // InterfaceIndex.
          interfaceName = currentTheme.Base.AllowedInterfaces[currentTheme.InterfaceIndex].Name;

          if (themeName.IsNullOrEmpty() || interfaceName.IsNullOrEmpty())
            return;

          // For a base named "Blue" this resolves "~/images/Header/header_Blue.jpg".
          this.imgHeader.ImageUrl = ResolveUrl("~/images/Header/header_{0}.jpg".With(themeName));

          IEnumerable<ThemeItem> themeItems;
          List<InterfaceItem> interfaceItems;
          List<SelectionItem> selectionItems;

          // GetThemeItems builds the whole tree (bases, their interfaces and each interface's
          // selections), so the two lower lists are taken from it by name. If a name has no match,
          // FirstOrDefault gives null and the next property access throws into Fault.Catch.
          themeItems = GetThemeItems();
          ThemeItem themeItem = themeItems.FirstOrDefault(item => item.Name == themeName);
          interfaceItems = themeItem.Interfaces;

          InterfaceItem interfaceItem = interfaceItems.FirstOrDefault(item => item.Name == interfaceName);
          selectionItems = interfaceItem.Selections;

          // Events are suspended while binding and selecting. In the select call, the two true
          // arguments keep the existing selection and suppress the select event.
          gridHeader.SuspendEvents();
          gridHeader.GetStore().DataSource = themeItems;
          gridHeader.GetStore().DataBind();
          gridHeader.Call("selModel.select", currentTheme.BaseIndex, true, true);
          X.Js.Call("selectGridRow", gridHeader.ClientID, currentTheme.BaseIndex);
          gridHeader.ResumeEvents();

          gridInterface.SuspendEvents();
          gridInterface.GetStore().DataSource = interfaceItems;
          gridInterface.GetStore().DataBind();
          gridInterface.Call("selModel.select", currentTheme.InterfaceIndex, true, true);
          X.Js.Call("selectGridRow", gridInterface.ClientID, currentTheme.InterfaceIndex);
          gridInterface.ResumeEvents();

          gridSelection.SuspendEvents();
          gridSelection.GetStore().DataSource = selectionItems;
          gridSelection.GetStore().DataBind();
          gridSelection.Call("selModel.select", currentTheme.SelectionIndex, true, true);
          X.Js.Call("selectGridRow", gridSelection.ClientID, currentTheme.SelectionIndex);
          gridSelection.ResumeEvents();
        }
      }
      catch (Exception ex)
      {
        Fault.Catch(ex);
      }
    }

    /// <summary>
    /// Runs when the user picks a base: it updates the header image and replaces the interface rows
    /// with that base's interfaces.
    /// </summary>
    protected void OnGridHeaderSelectionChange(object sender, DirectEventArgs e)
    {
      try
      {
        using (Fault.ActionThrow(FaultSeverity.Warning))
        {
          string themeName = e.ExtraParams["Name"].To("");
          if (themeName.IsNullOrEmpty())
            return;

          this.imgHeader.ImageUrl = ResolveUrl("~/images/Header/header_{0}.jpg".With(themeName));

          this.gridInterface.GetStore().LoadData(GetInterfaceItems(themeName));
          // Unlike the after-render code, this select is called without the suppress flag.
          this.gridInterface.Call("selModel.select", 0);
        }
      }
      catch (Exception ex)
      {
        Fault.Catch(ex);
      }
    }

    protected void OnGridInterfaceSelectionChange(object sender, DirectEventArgs e)
    {
      try
      {
        using (Fault.ActionThrow(FaultSeverity.Warning))
        {
          // Needs the base name as well, since selections are resolved through base and interface
          // together.
          string interfaceName = e.ExtraParams["Name"].To("");
          string themeName = e.ExtraParams["ThemeName"].To("");
          if (interfaceName.IsNullOrEmpty() || themeName.IsNullOrEmpty())
            return;

          this.gridSelection.GetStore().LoadData(GetSelectionItems(themeName, interfaceName));
          this.gridSelection.Call("selModel.select", 0);
        }
      }
      catch (Exception ex)
      {
        Fault.Catch(ex);
      }
    }
    #endregion
    #region Private Methods
    /// <summary>
    /// Builds one row per allowed interface of the named base, each carrying its own selection
    /// list. GetSelectionItems creates a further Theme for every interface, so a base with n
    /// interfaces creates n + 1 Theme objects.
    /// </summary>
    private static List<InterfaceItem> GetInterfaceItems(string themeName)
    {
      Theme theme = new Theme();
      theme.BaseByName(themeName);

      List<InterfaceItem> items = new List<InterfaceItem>();

      for (int i = 0; i < theme.AllowedInterfaces.Length; i++)
      {
        ThemeInterface @interface = theme.AllowedInterfaces[i];

        items.Add(new InterfaceItem
        {
          Description = @interface.Description,
          Name = @interface.Name,
          Color = @interface.BaseColor.WebFormat(),
          Selections = GetSelectionItems(themeName, @interface.Name)
        });
      }
      return items;
    }

    /// <summary>
    /// Sets base and then interface before reading AllowedSelections, and takes each row's colour
    /// from the selection's Normal colour.
    /// </summary>
    private static List<SelectionItem> GetSelectionItems(string themeName, string interfaceName)
    {
      Theme theme = new Theme();
      theme.BaseByName(themeName);
      theme.InterfaceByName(interfaceName);

      List<SelectionItem> items = new List<SelectionItem>();

      for (int i = 0; i < theme.AllowedSelections.Length; i++)
      {
        ThemeSelection selection = theme.AllowedSelections[i];

        items.Add(new SelectionItem
        {
          Description = selection.Description,
          Name = selection.Name,
          Color = selection.Normal.WebFormat()
        });
      }
      return items;
    }

    /// <summary>
    /// A Theme with no name applied is used only to list AllowedBases; each base's interfaces and
    /// selections are nested below it by calling the other helpers.
    /// </summary>
    private static IEnumerable<ThemeItem> GetThemeItems()
    {
      List<ThemeItem> items = new List<ThemeItem>();

      Theme theme = new Theme();

      for (int i = 0; i < theme.AllowedBases.Count; i++)
      {
        ThemeBase themeBase = theme.AllowedBases[i];

        items.Add(new ThemeItem
        {
          Name = themeBase.Name,
          Description = themeBase.Description,
          Interfaces = GetInterfaceItems(themeBase.Name)
        });
      }
      return items;
    }
    #endregion
  }
}
