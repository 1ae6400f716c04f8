using System.Collections.Generic;
using App;

namespace Audio;

public class DefaultUpdateItem : UpdateItem
{
	public int InitialCount = 1;

	/// <summary>
	/// Returns a single item with one visible count. Its label reuses the label string of
	/// the grayscale effect.
	/// </summary>
	public static List<DefaultUpdateItem> CreateDefaultList()
	{
		DefaultUpdateItem item = new DefaultUpdateItem
		{
			Caption = StringTable.GetString580(),
			Label = StringTable.GetString145()
		};
		return new List<DefaultUpdateItem> { item };
	}
}
