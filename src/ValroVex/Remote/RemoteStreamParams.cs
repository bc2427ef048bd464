/*
 * Holds the header record that tells ReadStream the mode, encryption, hash type, source file info
 * and payload length.
 */
using System;
using ValroVex.OS;

namespace ValroVex.Remote
{
    [Serializable]
    public class RemoteStreamParams
    {
        public RemoteStreamMode Mode;
        public Boolean Encryption;
        public HashAlgorithmType HashType;
        public PathItemInfo FileInfo;
        public long Length;
    }
}
