/*
 * Defines the DB_DOC_LINK recordset and its record. The record's four columns relate a parent
 * entry to a child entry, each identified by a seriale string and an integer record number. The
 * properties read and write the row through GetValue/SetValue, keyed by the column-name constants.
 */
namespace ValroVex.EDM
{
  /// <summary>
  /// Tabella di collegamento tra la relazione di documenti dei record di ARCHIVIO
  /// </summary>
  internal sealed class DbDocLink : EDMRecordset<DbDocLink, DbDocLinkRecord>
  {
    /// <summary>
    /// The config, null by default, is passed to the base together with the table name.
    /// </summary>
    public DbDocLink(EDMConfig config = null) : base(config, _TABLE_) { }

    public const string _TABLE_ = "DB_DOC_LINK";
  }

  /// <summary>
  /// Rappresenta un record della tabella DBDOCLINK
  /// </summary>
  internal sealed class DbDocLinkRecord : EDMRecord<DbDocLink, DbDocLinkRecord>
  {
    public DbDocLinkRecord() { }

    public string DbParSeriale
    {
      get { return (string)GetValue(_DB_PAR_SERIALE_); }
      set { SetValue(_DB_PAR_SERIALE_, value); }
    }

    public int DbParRecord
    {
      get { return (int)GetValue(_DB_PAR_RECORD_); }
      set { SetValue(_DB_PAR_RECORD_, value); }
    }

    public string DbSonSeriale
    {
      get { return (string)GetValue(_DB_SON_SERIALE_); }
      set { SetValue(_DB_SON_SERIALE_, value); }
    }

    public int DbSonRecord
    {
      get { return (int)GetValue(_DB_SON_RECORD_); }
      set { SetValue(_DB_SON_RECORD_, value); }
    }
    
    /// <summary>
    /// Column names used as the GetValue/SetValue keys by the properties above.
    /// </summary>
    public const string _DB_PAR_SERIALE_ = "DB_PAR_SERIALE";
    public const string _DB_PAR_RECORD_  = "DB_PAR_RECORD";
    public const string _DB_SON_SERIALE_ = "DB_SON_SERIALE";
    public const string _DB_SON_RECORD_  = "DB_SON_RECORD";
  }
}
