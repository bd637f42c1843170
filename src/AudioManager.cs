using UnityEngine;

/// <summary>
/// Sound effects. There is no sound device here, so a sound is only logged; the mute setting is
/// kept in PlayerPrefs.
/// </summary>
public static class AudioManager
{
    private const string KEY_MUTED = "KEY_AUDIO_MUTED";

    private static GameObject loopHost;

    public static bool IsMuted
    {
        get { return PlayerPrefs.GetInt(KEY_MUTED, 0) == 1; }
        set { PlayerPrefs.SetInt(KEY_MUTED, value ? 1 : 0); }
    }

    public static void PlayOneShot(eAudioId audioId)
    {
        if (!IsMuted)
        {
            LogUtil.Log("[Audio] play " + audioId);
        }
    }

    /// <summary>
    /// A looping sound on its own AudioSource, until Stop.
    /// </summary>
    public static AudioSource PlayLoop(eAudioId audioId)
    {
        if (loopHost == null)
        {
            loopHost = new GameObject("AudioLoops");
            Object.DontDestroyOnLoad(loopHost);
        }
        AudioSource source = loopHost.AddComponent<AudioSource>();
        if (!IsMuted)
        {
            LogUtil.Log("[Audio] loop " + audioId);
        }
        return source;
    }

    public static void Stop(AudioSource source)
    {
        Object.Destroy(source);
    }
}
