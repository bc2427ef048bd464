/*
 * Lists hash algorithms visible to COM; None is the first member and so has the value 0, and every
 * other member carries an EnumString attribute with its name.
 */
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ValroVex
{
  [ComVisible(true)]
  public enum HashAlgorithmType
  {
    None,
    [EnumString("CRC32")]
    CRC32,
    [EnumString("SHA1")]
    SHA1,
    [EnumString("MD5")]
    MD5,
    [EnumString("SHA256")]
    SHA256,
    [EnumString("SHA384")]
    SHA384,
    [EnumString("SHA512")]
    SHA512,
  }
}
