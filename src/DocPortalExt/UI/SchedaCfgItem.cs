namespace DocPortalExt.UI
{
    /// <summary>An item of the record form's configuration, numbered by SchedaConfig before it is serialized.</summary>
    public class SchedaCfgItem
    {
        public int Index { get; set; }
    }
}
