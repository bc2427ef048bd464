using System;

namespace DocPortalExt.UI
{
    /// <summary>
    /// File di un record elencato per il download
    /// </summary>
    [Serializable]
    public class FileItem
    {
        public string Name { get; set; }
        public string Size { get; set; }
        public int SysRecord { get; set; }
        public string SysSeriale { get; set; }
        public int Index { get; set; }
    }
}
