/*
 * Plain data for one listed item: the factory stores an effect id in TargetType, and each of the
 * six text fields starts as the GetString62 value.
 */
using App;

namespace Audio;

public class UpdateItem
{
	public int TargetType;

	public int Priority;

	public string Caption = StringTable.GetString62();

	public string Heading = StringTable.GetString62();

	public string Description = StringTable.GetString62();

	public string Footer = StringTable.GetString62();

	public string Label = StringTable.GetString62();

	public string Note = StringTable.GetString62();
}
