namespace DocPortalExt.UI
{
	/// <summary>
	/// Riga della griglia di FontGrid: una dimensione del carattere con le sue classi di stile.
	/// </summary>
	public class FontItem
	{
		public FontItem(string text, int size, string cls, string wordCls)
		{
			Text = text; Size = size; Cls = cls; WordCls = wordCls;
		}

		public string Text { get; set; }
		public int Size { get; set; }
		public string Cls { get; set; }
		public string WordCls { get; set; }
	}
}
