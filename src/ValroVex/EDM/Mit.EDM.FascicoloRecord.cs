/*
 * Record type for Fascicolo rows, entirely inherited from CustomTabellaRecord.
 */
namespace ValroVex.EDM
{
    internal sealed class FascicoloRecord : CustomTabellaRecord<Fascicolo, FascicoloRecord> { }
}
