using ValroVex.Data;

namespace ValroVex.EDM
{
  /// <remarks/>
  internal sealed class VolumiPc : EDMRecordset<VolumiPc, VolumiPcRecord>
  {
    /// <remarks/>
    public const string _TABLE_ = "VOLUMI_PC";

    /// <remarks/>
    public VolumiPc(EDMConfig config = null) : base(config, "VOLUMI_PC")
    {
    }

    /// <summary>
    /// Restituisce il record della tabella <code>VOLUMI_PC</code> corrispondente al volume del database e alla macchina corrente.
    /// </summary>
    /// <param name="config">Configurazione dell'accesso ai dati.</param>
    /// <param name="volume">Riga della tabella <code>VOLUMI</code>.</param>
    public static VolumiPcRecord GetVolumePc(EDMConfig config, VolumiRecord volume)
    {
      using (var tbvol = new VolumiPc(config))
      {
        var expr = new QueryExpression();
        expr.And(new QueryCondition().SetColumn("COMPUTER", QueryOperator.Equal, System.Environment.MachineName));
        expr.And(new QueryCondition().SetColumn("SYS_CAT_DISCO", QueryOperator.Equal, volume.SysCatDisco));
        tbvol.Filter = expr;
        return tbvol.OpenRow() && !tbvol.IsEmpty ? tbvol.Row.Copy() : null;
      }
    }
  }
}
