/*
 * Selects which RSA parameters to look for: the first available, the private ones or the public
 * ones.
 */
using System.Security.Cryptography;

namespace ValroVex.Security
{
    internal enum SearchRSAParams
    {
        FirstAvailable,
        Private,
        Public
    }
}
