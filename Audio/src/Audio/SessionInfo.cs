/*
 * Two text fields, each starting as the GetString62 value.
 */
using App;

namespace Audio;

public class SessionInfo
{
	public string PrimaryText = StringTable.GetString62();

	public string SecondaryText = StringTable.GetString62();
}
