/*
 * Maps an effect id within a group kind to a filled ExtendedUpdateItem. Label, caption and
 * description come straight from the string table, while heading and footer are string-table keys
 * resolved through the settings resource lookup. The ids and kinds are the static fields of
 * UpdateSources, whose list builders call this method once per known effect.
 */
using App;

namespace Audio;

public class UpdateItemFactory
{
	/// <summary>
	/// Builds an item only for a known pair of group kind and item id, and returns null for
	/// anything else. Item ids are checked only within their own group, so sound effect id 0 is not
	/// looked up under the video effects.
	/// </summary>
	public static UpdateItem CreateUpdateItem(int itemId, int groupKind)
	{
		// SoundEffectKind and VideoEffectKind are public static fields that are not readonly, so
		// each comparison reads their current values.
		if (groupKind == UpdateSources.SoundEffectKind)
		{
			if (itemId == UpdateSources.VolumeEffect)
			{
				// Unlike the other four items, the volume item's Description is the GetString62
				// value rather than a string of its own, and Priority and ExtraCode keep their
				// default of 0.
				return new ExtendedUpdateItem
				{
					TargetType = UpdateSources.VolumeEffect,
					Label = StringTable.GetString136(),
					Caption = StringTable.GetString137(),
					Description = StringTable.GetString62(),
					Heading = AudioSettings.GetInstance().GetResourceString(StringTable.GetString138()),
					Footer = AudioSettings.GetInstance().GetResourceString(StringTable.GetString139())
				};
			}
			if (itemId == UpdateSources.PitchEffect)
			{
				return new ExtendedUpdateItem
				{
					TargetType = UpdateSources.PitchEffect,
					Label = StringTable.GetString140(),
					Caption = StringTable.GetString141(),
					Description = StringTable.GetString142(),
					Heading = AudioSettings.GetInstance().GetResourceString(StringTable.GetString143()),
					Footer = AudioSettings.GetInstance().GetResourceString(StringTable.GetString144())
				};
			}
			// An unknown sound id falls through to null here; GetSoundEffects and GetVideoEffects
			// skip nulls rather than adding them.
			return null;
		}
		if (groupKind == UpdateSources.VideoEffectKind)
		{
			// With the current values, a video id such as 10000 reaches this check only under
			// VideoEffectKind; under SoundEffectKind it matches neither sound id and returns null.
			if (itemId == UpdateSources.GrayscaleEffect)
			{
				return new ExtendedUpdateItem
				{
					TargetType = UpdateSources.GrayscaleEffect,
					Label = StringTable.GetString145(),
					Caption = StringTable.GetString146(),
					Description = StringTable.GetString147(),
					Heading = AudioSettings.GetInstance().GetResourceString(StringTable.GetString148()),
					Footer = AudioSettings.GetInstance().GetResourceString(StringTable.GetString149())
				};
			}
			if (itemId == UpdateSources.MirrorEffect)
			{
				return new ExtendedUpdateItem
				{
					TargetType = UpdateSources.MirrorEffect,
					Label = StringTable.GetString150(),
					Caption = StringTable.GetString151(),
					Description = StringTable.GetString152(),
					Heading = AudioSettings.GetInstance().GetResourceString(StringTable.GetString153()),
					Footer = AudioSettings.GetInstance().GetResourceString(StringTable.GetString154())
				};
			}
			if (itemId == UpdateSources.ColorEffect)
			{
				return new ExtendedUpdateItem
				{
					TargetType = UpdateSources.ColorEffect,
					Label = StringTable.GetString155(),
					Caption = StringTable.GetString156(),
					Description = StringTable.GetString157(),
					Heading = AudioSettings.GetInstance().GetResourceString(StringTable.GetString158()),
					Footer = AudioSettings.GetInstance().GetResourceString(StringTable.GetString159())
				};
			}
			return null;
		}
		// Any group kind other than the two known ones yields null without looking at the id.
		return null;
	}
}
