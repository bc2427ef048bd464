namespace ValroVex.Data
{
    /// <summary>A grid column by name, as ColumnsItem looks it up.</summary>
    public class ColumnItem
    {
        public string Name { get; set; }
    }
}
