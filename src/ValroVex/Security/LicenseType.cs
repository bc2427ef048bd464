/*
 * License kinds with Italian display names; Undefined, shown as "Non valida", is first and so is
 * the enum's default value.
 */
namespace ValroVex.Security
{
    public enum LicenseType
    {
        [EnumString("Non valida")]
        Undefined,
        [EnumString("Entry")]
        Entry,
        [EnumString("Professional")]
        Professional,
        [EnumString("Enterprise")]
        Enterprice,
        [EnumString("Universal")]
        Universal,
        [EnumString("A scadenza")]
        Expiry,
        [EnumString("Dimostrativa")]
        Demo,
        [EnumString("Uso gratuito")]
        Free
    }
}
