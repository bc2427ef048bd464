/*
 * Defines key-value storage contracts: IValuesStore reads and writes Any values by key, IDataStore
 * adds an indexer, nested stores and clearing, and ISessionState exposes a session id and its
 * data.
 */
#pragma warning disable 1591

namespace ValroVex
{
  #region System.Web.SessionState.HttpSessionState
  #region IDataStore
  public interface IValuesStore
  {
    string[] GetKeys();

    Any GetValue(string key);

    T GetValue<T>(string key, T defValue);

    bool SetValue(string key, Any value = default(Any));
  }

  public interface IDataStore : IValuesStore
  {
    object this[string key] { get; set; }

    DataStore Store(string key);

    void Clear(bool dispose = false);
  }
  #endregion

  #region ISessionState
  internal interface ISessionState
  {
    bool Inside { get;  }

    Any Id { get; }

    IDataStore Data { get; }
  }
  #endregion

  #endregion
}

#pragma warning restore 1591
