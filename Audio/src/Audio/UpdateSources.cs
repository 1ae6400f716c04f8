using System.Collections.Generic;

namespace Audio;

/// <summary>
/// The video effect ids start at 10000, so they never collide with those of the sound
/// effects.
/// </summary>
public class UpdateSources
{
	public static int SoundEffectKind = 0;

	public static int VideoEffectKind = 1;

	public static int VolumeEffect = 0;

	public static int PitchEffect = 1;

	public static int GrayscaleEffect = 10000;

	public static int MirrorEffect = 10001;

	public static int ColorEffect = 10002;

	/// <summary>
	/// Items are returned in fixed order, volume then pitch. Nulls from the factory are dropped, so
	/// the list may be shorter or empty.
	/// </summary>
	public static List<UpdateItem> GetSoundEffects()
	{
		List<UpdateItem> list = new List<UpdateItem>();
		UpdateItem item = null;
		item = UpdateItemFactory.CreateUpdateItem(VolumeEffect, SoundEffectKind);
		if (item != null)
		{
			list.Add(item);
		}
		item = UpdateItemFactory.CreateUpdateItem(PitchEffect, SoundEffectKind);
		if (item != null)
		{
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// Items are returned in order grayscale, mirror, colour, skipping any the factory did not build.
	/// </summary>
	public static List<UpdateItem> GetVideoEffects()
	{
		List<UpdateItem> list = new List<UpdateItem>();
		UpdateItem item = null;
		item = UpdateItemFactory.CreateUpdateItem(GrayscaleEffect, VideoEffectKind);
		if (item != null)
		{
			list.Add(item);
		}
		item = UpdateItemFactory.CreateUpdateItem(MirrorEffect, VideoEffectKind);
		if (item != null)
		{
			list.Add(item);
		}
		item = UpdateItemFactory.CreateUpdateItem(ColorEffect, VideoEffectKind);
		if (item != null)
		{
			list.Add(item);
		}
		return list;
	}
}
