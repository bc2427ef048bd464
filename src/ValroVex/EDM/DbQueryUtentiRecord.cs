using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Web;

namespace ValroVex.EDM
{
  /// <remarks/>
  internal sealed class DbQueryUtentiRecord : EDMRecord<DbQueryUtenti, DbQueryUtentiRecord>
  {
    /// <inheritdoc cref="DbQueryUtentiRecord"/>
    /// <remarks/>
    public DbQueryUtentiRecord()
    {
    }

    /// <remarks/>
    public const string _ID_QUERY_ = "ID_QUERY";
    /// <remarks/>
    public int IdQuery { get { return (System.Int32) GetValue(_ID_QUERY_); } set { SetValue(_ID_QUERY_, value); } }

    /// <remarks/>
    public const string _ID_UTENTE_ = "ID_UTENTE";
    /// <remarks/>
    public int IdUtente { get { return (System.Int32) GetValue(_ID_UTENTE_); } set { SetValue(_ID_UTENTE_, value); } }

    /// <remarks/>
    public const string _SYS_SERIALE_ = "SYS_SERIALE";
    /// <remarks/>
    public string SysSeriale { get { return (System.String) GetValue(_SYS_SERIALE_); } set { SetValue(_SYS_SERIALE_, value); } }

    /// <remarks/>
    public const string _SYS_CUSTOM_ = "SYS_CUSTOM";
    /// <remarks/>
    public bool SysCustom { get { return (System.Boolean) GetValue(_SYS_CUSTOM_); } set { SetValue(_SYS_CUSTOM_, value); } }
  }
}
