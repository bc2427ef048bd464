/*
 * Internal choice between the private and the public key of an asymmetric pair.
 */
using System.Security.Cryptography;

namespace ValroVex.Security
{
    internal enum AsymmetricKeyKind
    {
        PrivateKey,
        PublicKey
    }
}
