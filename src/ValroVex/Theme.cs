using System;
using System.Collections.Generic;
using System.Drawing;

namespace ValroVex
{
  /// <summary>Colori di selezione di un tema.</summary>
  public sealed class ThemeSelection
  {
    internal ThemeSelection(string name, string description, Color normal, Color selected, Color active, Color special)
    {
      Name = name; Description = description; Normal = normal; Selected = selected; Active = active; Special = special;
    }
    public string Name { get; private set; }
    public string Description { get; private set; }
    public Color Normal { get; private set; }
    public Color Selected { get; private set; }
    public Color Active { get; private set; }
    public Color Special { get; private set; }
  }

  /// <summary>Colore d'interfaccia di un tema e le selezioni ammesse.</summary>
  public sealed class ThemeInterface
  {
    internal ThemeInterface(string name, string description, Color baseColor, ThemeSelection[] selections)
    {
      Name = name; Description = description; BaseColor = baseColor; AllowedSelections = selections;
    }
    public string Name { get; private set; }
    public string Description { get; private set; }
    public Color BaseColor { get; private set; }
    public ThemeSelection[] AllowedSelections { get; private set; }

    /// <summary>Colore base schiarito verso il bianco: <paramref name="percent"/> è la parte di colore base (0-100).</summary>
    public Color To(int percent) => BaseColor.BlendWith(Color.White, percent);
  }

  /// <summary>Intestazione di un tema e le interfacce ammesse.</summary>
  public sealed class ThemeBase
  {
    internal ThemeBase(string name, string description, Color header, Color headerText, ThemeInterface[] interfaces)
    {
      Name = name; Description = description; Header = header; HeaderText = headerText; AllowedInterfaces = interfaces;
    }
    public string Name { get; private set; }
    public string Description { get; private set; }
    public Color Header { get; private set; }
    public Color HeaderText { get; private set; }
    public ThemeInterface[] AllowedInterfaces { get; private set; }
  }

  /// <summary>
  /// Tema grafico: base (intestazione), interfaccia e selezione, scelti per indice fra quelli ammessi.
  /// Il valore predefinito (default) è il primo di ciascuno. Il nome completo (base_interfaccia_selezione)
  /// è il nome della cartella del tema in App_Themes.
  /// </summary>
  public struct Theme
  {
    private const char s_sep = '_';
    private int m_base, m_interface, m_selection;

    public static readonly Color ColorBlack = Color.FromArgb(0x00, 0x00, 0x00);
    public static readonly Color ColorDarkGray = Color.FromArgb(0x40, 0x40, 0x40);
    public static readonly Color ColorDarkYellow = Color.FromArgb(0xC8, 0xA0, 0x00);
    public static readonly Color ColorGreen = Color.FromArgb(0x2E, 0x8B, 0x2E);
    public static readonly Color ColorOrange = Color.FromArgb(0xF0, 0x80, 0x00);
    public static readonly Color ColorRed = Color.FromArgb(0xC0, 0x10, 0x10);
    public static readonly Color ColorWhite = Color.FromArgb(0xFF, 0xFF, 0xFF);

    private static readonly ThemeSelection[] s_selections =
    {
      new ThemeSelection("orange", "Arancio", Color.FromArgb(0xFF, 0xE0, 0xB2), Color.FromArgb(0xFF, 0xB7, 0x4D), Color.FromArgb(0xFB, 0x8C, 0x00), Color.FromArgb(0xE6, 0x51, 0x00)),
      new ThemeSelection("blue", "Azzurro", Color.FromArgb(0xBB, 0xDE, 0xFB), Color.FromArgb(0x64, 0xB5, 0xF6), Color.FromArgb(0x1E, 0x88, 0xE5), Color.FromArgb(0x0D, 0x47, 0xA1)),
      new ThemeSelection("green", "Verde", Color.FromArgb(0xC8, 0xE6, 0xC9), Color.FromArgb(0x81, 0xC7, 0x84), Color.FromArgb(0x43, 0xA0, 0x47), Color.FromArgb(0x1B, 0x5E, 0x20)),
    };

    private static readonly ThemeInterface[] s_interfaces =
    {
      new ThemeInterface("gray", "Grigio", Color.FromArgb(0x90, 0x90, 0x90), s_selections),
      new ThemeInterface("blue", "Blu", Color.FromArgb(0x3F, 0x6F, 0xA8), s_selections),
      new ThemeInterface("green", "Verde", Color.FromArgb(0x4E, 0x8F, 0x4E), s_selections),
    };

    private static readonly List<ThemeBase> s_bases = new List<ThemeBase>
    {
      new ThemeBase("blue", "Blu", Color.FromArgb(0x1F, 0x4E, 0x79), ColorWhite, s_interfaces),
      new ThemeBase("gray", "Grigio", Color.FromArgb(0xE0, 0xE0, 0xE0), ColorBlack, s_interfaces),
      new ThemeBase("green", "Verde", Color.FromArgb(0x2E, 0x7D, 0x32), ColorWhite, s_interfaces),
      new ThemeBase("red", "Bordeaux", Color.FromArgb(0x7B, 0x1F, 0x2B), ColorWhite, s_interfaces),
    };

    /// <summary>Tema dal nome completo; le parti non riconosciute restano quelle predefinite.</summary>
    public Theme(string fullName)
    {
      m_base = m_interface = m_selection = 0;
      string[] parts = (fullName ?? "").Split(s_sep);
      if (parts.Length > 0) BaseByName(parts[0]);
      if (parts.Length > 1) InterfaceByName(parts[1]);
      if (parts.Length > 2) SelectionByName(parts[2]);
    }

    public static Theme Default => default(Theme);

    public bool IsDefault => m_base == 0 && m_interface == 0 && m_selection == 0;

    public List<ThemeBase> AllowedBases => s_bases;
    public ThemeInterface[] AllowedInterfaces => Base.AllowedInterfaces;
    public ThemeSelection[] AllowedSelections => Interface.AllowedSelections;

    public ThemeBase Base => s_bases[m_base];
    public ThemeInterface Interface => AllowedInterfaces[m_interface];
    public ThemeSelection Selection => AllowedSelections[m_selection];

    public int BaseIndex
    {
      get => m_base;
      set
      {
        m_base = (value >= 0 && value < s_bases.Count) ? value : 0;
        InterfaceIndex = m_interface;
      }
    }

    public int InterfaceIndex
    {
      get => m_interface;
      set
      {
        m_interface = (value >= 0 && value < AllowedInterfaces.Length) ? value : 0;
        SelectionIndex = m_selection;
      }
    }

    public int SelectionIndex
    {
      get => m_selection;
      set => m_selection = (value >= 0 && value < AllowedSelections.Length) ? value : 0;
    }

    public bool BaseByName(string name)
    {
      int i = s_bases.FindIndex(_b => _b.Name.EqualsNoCase(name));
      if (i >= 0) BaseIndex = i;
      return i >= 0;
    }

    public bool InterfaceByName(string name)
    {
      int i = Array.FindIndex(AllowedInterfaces, _i => _i.Name.EqualsNoCase(name));
      if (i >= 0) InterfaceIndex = i;
      return i >= 0;
    }

    public bool SelectionByName(string name)
    {
      int i = Array.FindIndex(AllowedSelections, _s => _s.Name.EqualsNoCase(name));
      if (i >= 0) SelectionIndex = i;
      return i >= 0;
    }

    public string FullName => string.Join(s_sep.ToString(), Base.Name, Interface.Name, Selection.Name);

    public override string ToString() => FullName;
  }

  /// <summary>Tema della sessione corrente.</summary>
  internal static class ThemeManager
  {
    private const string s_theme = "ThemeManager_Theme";

    public static event EventHandler ThemeChanged;

    public static Theme Theme
    {
      get => (AppSession.Data[s_theme] as Theme?) ?? Theme.Default;
      set
      {
        AppSession.Data[s_theme] = value;
        ThemeChanged?.Invoke(null, EventArgs.Empty);
      }
    }
  }
}
