using System.Collections.Generic;
/// <summary>
/// These settings change the state of the channels, but do nothing about adding and
/// removing tracks from the mix. For actual, this track is playing/this track is not
/// playing see LgAudioManager commands.
/// </summary>
public static class LgDynamicMusicHelper
{
	static Dictionary<string, TrackSetting[]> musicSettings;

	static LgDynamicMusicHelper()
	{
		musicSettings = new Dictionary<string, TrackSetting[]>();
	}

	public class TrackSetting
	{
		public string name;
		public float volume;

		public TrackSetting(string name, float volume)
		{
			this.name = name;
			this.volume = volume;
		}

	}

	/// <summary>
	/// Dictionary.Add throws if the name already has settings.
	/// </summary>
	public static void AddSettings(string name, TrackSetting[] settings)
	{
		EvbeNia.LgBaseClass.DebugAssert(settings != null && name != null && name.Length > 0, "Invalid args");

		musicSettings.Add(name, settings);
	}

	/// <summary>
	/// Always returns false. Each listed track is found by name or started as music, and its target
	/// volume is set; PlayingState eases the channel toward it.
	/// </summary>
	public static bool ApplySettings(string name)
	{
		bool ret = false;

		if (musicSettings.ContainsKey(name))
		{
			TrackSetting[] settings = (TrackSetting[])musicSettings[name];

			if (settings != null)
            {
				LgAudioChannelFsm channel;

                for (int i = 0; i < settings.Length; i++)
				{
					channel = FindOrCreateChannel(settings[i].name);

                    if (channel != null)
                    {
                        channel.instance.finalVolume = settings[i].volume;

                        channel._instance.finalVolume = settings[i].volume;
                    }
				}
            }	
		}
		else
		{
			EvbeNia.LgBaseClass.DebugLogWarning("Audio setting not found: " + name, "LgAudioManager");
		}
		
		return ret;
	}

	/// <summary>
	/// Finds the channel playing the named music, or starts the music if no channel plays it.
	/// </summary>
	/// <returns>The or create channel.</returns>
	/// <param name="name">Name.</param>
	static LgAudioChannelFsm FindOrCreateChannel(string name)
	{
        LgAudioChannelFsm ret = EvbeNia.LgAudioManager.GetChannelForSound(name); 

        if ( ret == null )
        {
            EvbeNia.LgAudioManager.PlayMusic(name);
            ret = EvbeNia.LgAudioManager.GetChannelForSound(name);
        }

        return ret;
	}
}
