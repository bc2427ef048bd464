/*
 * Pairs a file path with a hash string and a flag telling whether that hash is SHA-256. Setters
 * are private, so values are fixed by the constructor and read-only to other code afterwards.
 */
using ValroVex.OS;

namespace DocPortalExt.UI
{
    internal class ImpronteFileItem
    {
        bool isSHA256;
        string hash;        
        PathItem pathFile;

        #region Properties

        public bool IsSHA256
        {
            get { return isSHA256; }
            private set { isSHA256 = value; }
        }

        public string Hash
        {
            get { return hash; }
            private set { hash = value; }
        }

        public PathItem PathFile
        {
            get { return pathFile; }
            private set { pathFile = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Arguments are stored as given, with no null check and no check that the hash matches the
        /// flag.
        /// </summary>
        public ImpronteFileItem(PathItem file, string hash, bool isSha256)            
        {
            Hash = hash;
            IsSHA256 = isSha256;
            PathFile = file;
        }
        #endregion

    }
}
