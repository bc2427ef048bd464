using System;
using System.Collections.Generic;

namespace ValroVex
{
  /// <summary>Base di un archivio di valori per chiave: le classi derivate danno la memoria (hook On*).</summary>
  public abstract class CustomDataStore : IDataStore
  {
    protected abstract object OnGetValue(string key);
    protected abstract void OnSetValue(string key, object value);
    protected abstract void OnRemoveValue(string key);
    protected abstract string[] OnGetKeys();
    protected abstract void OnClear();

    public object this[string key]
    {
      get => OnGetValue(key);
      set { if (value == null) OnRemoveValue(key); else OnSetValue(key, value); }
    }

    public string[] GetKeys() => OnGetKeys();

    public Any GetValue(string key) => OnGetValue(key).ToAny();

    public T GetValue<T>(string key, T defValue) => GetValue(key).To(defValue);

    public bool SetValue(string key, Any value = default(Any))
    {
      this[key] = value.IsNull ? null : value.Value;
      return true;
    }

    /// <summary>Archivio figlio salvato sotto la chiave (creato se manca).</summary>
    public DataStore Store(string key)
    {
      var store = OnGetValue(key) as DataStore;
      if (store == null) OnSetValue(key, store = new DataStore());
      return store;
    }

    /// <summary>Svuota l'archivio; con <paramref name="dispose"/> rilascia i valori che lo consentono.</summary>
    public void Clear(bool dispose = false)
    {
      if (dispose)
        foreach (string key in OnGetKeys())
        {
          object value = OnGetValue(key);
          if (value is IDataStore) ((IDataStore)value).Clear(true);
          value.DisposeIfValid();
        }
      OnClear();
    }
  }

  /// <summary>Archivio di valori in memoria.</summary>
  public class DataStore : CustomDataStore
  {
    private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

    protected override object OnGetValue(string key) { lock (m_values) return m_values.TryGetValue(key, out object v) ? v : null; }
    protected override void OnSetValue(string key, object value) { lock (m_values) m_values[key] = value; }
    protected override void OnRemoveValue(string key) { lock (m_values) m_values.Remove(key); }
    protected override string[] OnGetKeys() { lock (m_values) return new List<string>(m_values.Keys).ToArray(); }
    protected override void OnClear() { lock (m_values) m_values.Clear(); }
  }
}
