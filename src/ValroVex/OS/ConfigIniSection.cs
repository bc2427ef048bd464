using System;
using System.Data.OleDb;
using System.Linq;
using System.Collections.Generic;

namespace ValroVex.OS
{
    internal class ConfigIniSection : IConfigSection, IValuesStore
  {
    protected internal class IniParams
    {
      public IniParams()
      {
        Lines = new List<string>();
      }

      public IList<string> Lines { get; private set; }
      public bool IsChanged { get; set; }
    }

    protected internal IniParams m_params;
    private string m_path;

    private bool m_isSection; // Linea nella forma "[section]"
    private string m_section; // Nome di sezione, se m_isSection
    private string m_key; // Nome di chiave
    private string m_value; // Valore di chiave, se IsKey
    private readonly List<string> m_keys = new List<string>(); // Elenco dei nomi di chiave trovati

    private bool m_sectionFound;
    private bool m_keyFound;
    private int m_lastLine; // Numero di riga relativa all'ultimo elemento trovato (sezione o chiave)

    protected internal ConfigIniSection()
    {
      m_params = null;
      m_path = "";
    }

    public ConfigKind Kind
    {
      get { return ConfigKind.Ini;}
    }

    private bool IsSet
    {
      get { return (m_params!=null); }
    }

    private void CheckSet()
    {
      if (!IsSet)
        throw new InvalidOperationException("Sezione non impostata");
    }

    private List<string> Lines
    {
      get { return (List<string>)m_params.Lines; }
    }

    public string Name
    {
      get { return new PathItem(m_path).Name(true);}
    }

    private string SubPath(string name = null)
    {
      return ((PathItem)m_path).Append(name);
    }

    private bool ParseLine(string line)
    {
    // Azzera variabili di stato
      m_isSection = false;
      m_section = null;
      m_key = null;
      m_value = null;
    // Riconosce il contenuto di una stringa
      bool res = !line.IsNullOrEmpty(true) && (line[0]!=';');
      if (res)
      { StringParser p = new StringParser(line.Trim());
        p.Delimiters.AddBlock("[","]");
        using (Fault.ActionNone(FaultSeverity.Information))
          m_isSection = p.Next() && (p.Current.Type==ParserTokenType.Block);
        if (m_isSection)
          m_section = p.Current.BlockInnerText;
        if (!m_isSection)
        { int n = line.IndexOf('=');
          if (n>=0)
          { m_key = line.Substring(0, n).Trim();
            m_value = line.Substring(n+1).Trim();
          }
          else
            m_key = line.Trim();
        }
      }
      return res;
    }

    private bool IsChildSection
    {
      get { return (!m_path.IsNullOrEmpty()) ? m_section.StartsWith(((PathItem)m_path).WithSeparator()) : true; }
    }

    private string ChildFirstSectionName
    {
      get
      { string res = m_section.ValidString();
        int np = (m_path).Length;
        if (np>0)
          res = res.Substring(np+1);
        int n0 = res.IndexOf(PathItem.DirectorySeparator);
        if (n0>=0)
          res = res.Substring(0, n0);
        return res;
      }
    }

    private void Parse(string key = null)
    {
      m_sectionFound = m_path.IsNullOrEmpty();
      m_keyFound = false;
      m_lastLine = -1;
      m_keys.Clear();
      if (IsSet)
      { key = key.ValidTrimmedString(null);
        bool keys = key.IsNullOrEmpty();
        for (int i = 0; i<Lines.Count; i++)
          if (ParseLine(Lines[i]))
            if (m_isSection)
            {
              if (m_sectionFound)
                break;
              if (m_section.EqualsNoCase(m_path))
              { m_sectionFound = true;
                m_lastLine = i;
              }
            }
            else if (m_sectionFound)
            {
              m_lastLine = i;
              if (keys)
                m_keys.Add(m_key);
              else if (m_key.EqualsNoCase(key))
              { m_keyFound = true;
                break;
              }
            }
      }
    }

    private List<string> GetSections()
    {
      List<string> res = new List<string>();
      if (IsSet)
      { for (int i = 0; i<Lines.Count; i++)
          if (ParseLine(Lines[i]) && m_isSection && IsChildSection)
          { string sn = ChildFirstSectionName;
            if (!res.Contains(sn))
              res.Add(sn);
          }
      }
      return res;
    }

    public string[] GetSectionNames()
    {
      List<string> res = GetSections();
      res.Sort();
      return res.ToArray();
    }

    public bool SectionExists(string name)
    {
      return GetSections().Contains(name.ValidTrimmedString());
    }

    public ConfigIniSection Section(string name)
    {
      ConfigIniSection res = new ConfigIniSection();
      try
      { CheckSet();
        name = name.ValidTrimmedString();
        if (name.IsNullOrEmpty())
          throw new ArgumentException("Nome sezione non specificato");
        res.m_params = m_params;
        res.m_path = SubPath(name);
      }
      catch (Exception e)
      { Fault.Catch(e, name);
      }
      return res;
    }

    IConfigSection IConfigSection.Section(string name)
    {
      return Section(name);
    }

    public bool RemoveSection(string name)
    {
      bool res = IsSet;
      if (!name.IsNullOrEmpty(true))
      { try
        { CheckSet();
          name = name.Trim();
          for (int i = 0, n = -1; i<Lines.Count; i++)
          { bool last = (i == Lines.Count - 1);
            bool section = ParseLine(Lines[i]) && m_isSection;
            if (last || section)
            { if (n >= 0)
              { if (last && (!section || IsChildSection && ChildFirstSectionName.Equals(name))) i++;
                Lines.RemoveRange(n, i - n);
                i = n;
                n = -1;
                m_params.IsChanged = true;
              }
              if (!last && IsChildSection && ChildFirstSectionName.Equals(name))
                n = i;
            }
          }
        }
        catch (Exception e)
        { res = false;
          Fault.Catch(e);
        }
      }
      return res;
    }

    public string[] GetKeys()
    {
      Parse();
      m_keys.Sort();
      return m_keys.ToArray();
    }

    public bool ValueExists(string key)
    {
      Parse();
      return m_keys.Contains(key.ValidTrimmedString());
    }

    public Any GetValue(string key)
    {
      Any res = Any.Null;
      if (IsSet && !key.IsNullOrEmpty(true))
      { Parse(key);
        if (m_keyFound && !m_value.IsNullOrEmpty())
          res = ((Any)m_value).Decrypt().ToInvariant();
      }
      return res;
    }

    public T GetValue<T>(string key, T defValue)
    {
      return ((object)GetValue(key)).To<T>(defValue);
    }

    public bool SetValue(string key, Any value, DataEncrypt encryption)
    {
      bool res = true;
      try
      { using (Fault.ActionThrow(FaultSeverity.Warning))
        { CheckSet();
          if (key.IsNullOrEmpty(true))
            throw new ArgumentException("Nome chiave non specificato");
          Any val = GetValue(key);
          if (value.IsNull)
          { if (m_keyFound)
            { Lines.RemoveAt(m_lastLine);
              m_params.IsChanged = true;
            }
          }
          else if (!val.EqualsCase(value))
          { Any ini = value.ToInvariant();
            string vc = ini.Encrypt(encryption);
            string kv = string.Format("{0}={1}", key.Trim(), vc);
            if (m_keyFound)
              Lines[m_lastLine] = kv;
            else
            {
              if (!m_sectionFound)
              {
                int nl = Lines.Count;
                if (nl > 0 && !Lines[nl - 1].IsNullOrEmpty(true))
                  Lines.Add("");
                Lines.Add(string.Format("[{0}]", m_path));
                m_lastLine = Lines.Count - 1;
              }
              Lines.Insert(m_lastLine + 1, kv);
            }
            m_params.IsChanged = true;
          }
        }
      }
      catch (Exception e)
      { res = false;
        Fault.Catch(e);
      }
      return res;
    }

    public bool SetValue(string key, Any value = new Any())
    {
      return SetValue(key, value, DataEncrypt.None);
    }

  }

}
