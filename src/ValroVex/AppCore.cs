using System;
using System.Globalization;
using System.Reflection;
using ValroVex.OS;

namespace ValroVex
{
  /// <summary>Dati descrittivi di un assembly (nome, titolo, versione, società).</summary>
  public sealed class AppInfo
  {
    public AppInfo(Assembly assembly)
    {
      Assembly = assembly;
      AssemblyName an = assembly.GetName();
      Name = an.Name;
      Version = an.Version?.ToString() ?? "";
      Company = assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? "";
      Product = assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? Name;
      Title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title.ValidTrimmedString() ?? Product;
    }

    public Assembly Assembly { get; private set; }
    public string Name { get; private set; }
    public string Version { get; private set; }
    public string Company { get; private set; }
    public string Product { get; private set; }
    public string Title { get; private set; }
  }

  /// <summary>Dati dell'applicazione: assembly principale, percorso, titolo, culture della sessione.</summary>
  internal static class AppCore
  {
    private const string s_culture = "AppCore_Culture", s_uiCulture = "AppCore_UICulture";
    private const string s_defCulture = "AppCore_DefaultCulture", s_defUICulture = "AppCore_DefaultUICulture";
    private static AppInfo s_main;
    private static string s_title;

    public static event EventHandler CultureChanged;
    public static event EventHandler UICultureChanged;

    public static void SetMainAssembly(Assembly assembly)
    {
      s_main = new AppInfo(assembly ?? typeof(AppCore).Assembly);
      s_title = null;
    }

    public static AppInfo MainInfo => s_main ?? (s_main = new AppInfo(Assembly.GetEntryAssembly() ?? typeof(AppCore).Assembly));

    /// <summary>Cartella dell'assembly principale.</summary>
    public static PathItem MainPath => new PathItem(System.IO.Path.GetDirectoryName(new Uri(MainInfo.Assembly.CodeBase).LocalPath));

    public static string Title
    {
      get => s_title ?? MainInfo.Title;
      set => s_title = value.ValidTrimmedString();
    }

    public static string CurrentUserName => Environment.UserName;

    #region Cultures

    public static CultureInfo DefaultCulture
    {
      get => AppSession.Data[s_defCulture] as CultureInfo;
      set => AppSession.Data[s_defCulture] = value;
    }

    public static CultureInfo DefaultUICulture
    {
      get => AppSession.Data[s_defUICulture] as CultureInfo;
      set => AppSession.Data[s_defUICulture] = value;
    }

    /// <summary>Cultura della sessione (null: quella predefinita, o quella installata).</summary>
    public static CultureInfo Culture
    {
      get => AppSession.Data[s_culture] as CultureInfo ?? DefaultCulture ?? GetSpecificCulture(CultureInfo.InstalledUICulture);
      set
      {
        AppSession.Data[s_culture] = value;
        CultureChanged?.Invoke(null, EventArgs.Empty);
      }
    }

    public static CultureInfo UICulture
    {
      get => AppSession.Data[s_uiCulture] as CultureInfo ?? DefaultUICulture ?? CultureInfo.InstalledUICulture;
      set
      {
        AppSession.Data[s_uiCulture] = value;
        UICultureChanged?.Invoke(null, EventArgs.Empty);
      }
    }

    public static void UpdateThreadCultures()
    {
      AppThread.Culture = Culture;
      AppThread.UICulture = UICulture;
    }

    public static CultureInfo GetSpecificCulture(CultureInfo culture)
    {
      if (culture == null || !culture.IsNeutralCulture) return culture;
      try { return CultureInfo.CreateSpecificCulture(culture.Name); }
      catch { return CultureInfo.InvariantCulture; }
    }

    /// <summary>Cultura dal nome (anche nella forma degli header HTTP, "it-IT;q=0.8"); null se non valida.</summary>
    public static CultureInfo GetCulture(string name, bool specific)
    {
      name = name.ValidTrimmedString();
      if (name == null) return null;
      int q = name.IndexOf(';');
      if (q >= 0) name = name.Substring(0, q).Trim();
      try
      {
        CultureInfo culture = CultureInfo.GetCultureInfo(name);
        return specific ? GetSpecificCulture(culture) : culture;
      }
      catch (CultureNotFoundException) { return null; }
    }

    #endregion

    public static void Clear()
    {
      CultureChanged = null;
      UICultureChanged = null;
    }
  }
}
