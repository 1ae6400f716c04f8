using System.Collections.Generic;

namespace Audio;

/// <summary>
/// The item ids in the second group start at 10000, so they never collide with those in the first
/// group.
/// </summary>
public class UpdateSources
{
	public static int FirstGroupKind = 0;

	public static int SecondGroupKind = 1;

	public static int FirstGroupItemA = 0;

	public static int FirstGroupItemB = 1;

	public static int SecondGroupItemA = 10000;

	public static int SecondGroupItemB = 10001;

	public static int SecondGroupItemC = 10002;

	/// <summary>
	/// Items are returned in fixed order A then B. Nulls from the factory are dropped, so the list
	/// may be shorter or empty.
	/// </summary>
	public static List<UpdateItem> GetFirstGroupItems()
	{
		List<UpdateItem> list = new List<UpdateItem>();
		UpdateItem item = null;
		item = UpdateItemFactory.CreateUpdateItem(FirstGroupItemA, FirstGroupKind);
		if (item != null)
		{
			list.Add(item);
		}
		item = UpdateItemFactory.CreateUpdateItem(FirstGroupItemB, FirstGroupKind);
		if (item != null)
		{
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// Items are returned in order A, B, C, skipping any the factory did not build.
	/// </summary>
	public static List<UpdateItem> GetSecondGroupItems()
	{
		List<UpdateItem> list = new List<UpdateItem>();
		UpdateItem item = null;
		item = UpdateItemFactory.CreateUpdateItem(SecondGroupItemA, SecondGroupKind);
		if (item != null)
		{
			list.Add(item);
		}
		item = UpdateItemFactory.CreateUpdateItem(SecondGroupItemB, SecondGroupKind);
		if (item != null)
		{
			list.Add(item);
		}
		item = UpdateItemFactory.CreateUpdateItem(SecondGroupItemC, SecondGroupKind);
		if (item != null)
		{
			list.Add(item);
		}
		return list;
	}
}
