using ValroVex.Security;

namespace ValroVex
{
  public partial struct Any
  {
    /// <summary>Testo del valore cifrato come indicato (il testo cifrato porta il proprio contrassegno).</summary>
    public Any Encrypt(DataEncrypt encryption) => IsNull ? this : new Any(ToString().Encrypt(encryption), m_provider);

    /// <summary>Valore in chiaro: decifra un testo cifrato da <see cref="Encrypt"/>, lascia invariato il resto.</summary>
    public Any Decrypt() => IsString ? new Any(((string)m_value).Decrypt(), m_provider) : this;
  }
}
