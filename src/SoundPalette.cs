/*
 * Plays named sound clips on a pool of AudioSource channels, with separate sources for UI sound
 * effects and looping background music. Start loads the saved volume options, creates channels
 * when none are assigned, and fills static lookup tables from the loose sound list and the
 * categories, so name lookups only work after Start. The string PlaySound overloads fill in
 * defaults and resolve a name or a "Category/Random" request to a clip. The clip overload then
 * plays it on the first idle channel. Background music is faded through the fadeBGM tween and
 * tracked by isPlayBGM.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using MoreMountains.Tools;

public class SoundPalette : Singleton<SoundPalette>
{
    /// <summary>
    /// Keys are clip names for loose sounds and "category/clip" for category sounds; the table is
    /// replaced each time Start runs.
    /// </summary>
    public static Hashtable soundTable;
    public static Hashtable categoryTable;
    public List<AudioClip> sounds;
    public AudioSource[] channels;
    public SoundCategory[] categories;
    /// <summary>
    /// Used only when channels is empty at Start; otherwise it is overwritten with the assigned
    /// channel count.
    /// </summary>
    public int maxChannels = 5;

    public float volumeMultiplier = 1.0f;
    public float volumeSoundEffect = 1.0f;

    public AudioSource bgmSource;
    public AudioSource soundSource;
    public AudioClip[] soundEffect;
    public AudioClip[] bgm;

    bool isPlayBGM = false;
    Tween fadeBGM;
    private void Start()
    {
        // Runs first so soundSource, bgmSource and the saved volumes exist before the tables are
        // built.
        SetUpSoundSetting();
        soundTable = new Hashtable();
        categoryTable = new Hashtable();
        if (channels.Length == 0)
        {
            channels = new AudioSource[maxChannels];
            for (int i = 0; i < maxChannels; i++)
            {
                GameObject go = new GameObject("_SoundPalette_Channel_" + i);
                go.transform.parent = transform;
                channels[i] = go.AddComponent<AudioSource>();
                channels[i].dopplerLevel = 0;
                channels[i].minDistance = 15f;
            }
        }
        else
            maxChannels = channels.Length;

        // Hashtable.Add throws on a repeated key, so two loose clips, or two categories, with the
        // same name stop Start.
        foreach (AudioClip clip in sounds)
            soundTable.Add(clip.name, clip);

        foreach (SoundCategory category in categories)
        {
            categoryTable.Add(category.name, category);
            foreach (AudioClip clip in category.sounds)
            {
                string n = clip.name;
                // Same-named clips in one category get numbered keys: clips hit, hit, hit in
                // category Fx become Fx/hit, Fx/hit1 and Fx/hit2.
                if (soundTable.ContainsKey(category.name + "/" + n))
                {
                    int i = 0;
                    while (soundTable.ContainsKey(category.name + "/" + n))
                    {
                        i += 1;
                        n = clip.name + i;
                    }
                }
                soundTable.Add(category.name + "/" + n, clip);
            }
        }
    }
    public AudioSource PlaySound(string str)
    {
        return PlaySound(str, 1);
    }
    public AudioSource PlaySound(string str, float volume)
    {
        return PlaySound(str, volume, 1);
    }
    public AudioSource PlaySound(string str, float volume, float pitch)
    {
        return PlaySound(str, volume, pitch, Vector3.zero);
    }

    public AudioSource PlaySound(string str, float volume, float pitch, Vector3 position)
    {
        return PlaySound(str, volume, pitch, position, 1);
    }

    /// <summary>
    /// A name whose first part is a known category and whose second part is "Random" plays a random
    /// clip from that category; any other name, such as "Fx/hit", falls through to the exact table
    /// lookup. The method returns null for an empty name, an unknown name or when no channel is
    /// free.
    /// </summary>
    public AudioSource PlaySound(string str, float volume, float pitch, Vector3 position, float minDistance)
    {
        if (str == string.Empty)
            return null;

        if (str.Contains("/"))
        {
            string[] parts = str.Split('/');
            if (categoryTable.ContainsKey(parts[0]))
            {
                if (parts[1] == "Random")
                {
                    SoundCategory category = (SoundCategory)categoryTable[parts[0]];

                    // Random.Range with int arguments excludes the upper bound, so the index stays
                    // within 0 to Count-1.
                    return PlaySound(category.sounds[Random.Range(0, category.sounds.Count)], volume, pitch, position, minDistance);
                }
            }
        }

        if (soundTable.ContainsKey(str))
            return PlaySound((AudioClip)soundTable[str], volume, pitch, position, minDistance);

        return null;
    }
    /// <summary>
    /// Channels are scanned in order and the first one not playing is reused; when all are busy the
    /// sound is dropped and null returned.
    /// </summary>
    public AudioSource PlaySound(AudioClip clip, float volume, float pitch, Vector3 position, float minDistance)
    {
        foreach (AudioSource source in channels)
        {
            if (!source.isPlaying)
            {
                source.transform.position = position;
                // Playback time is reset only for a source placed with x and y both 0, the default
                // position from the shorter overloads.
                if (source.transform.position.x == 0)
                {
                    if (source.transform.position.y == 0)
                    {
                        source.time = 0;
                    }
                }
                source.pitch = pitch;
                source.clip = clip;
                // Volume is scaled by volumeMultiplier, the saved music option integer with a
                // default of 1.
                source.volume = volume * Singleton<SoundPalette>.Instance.volumeMultiplier;
                source.minDistance = minDistance;
                source.Play();
                return source;
            }
        }
        return null;
    }
    /// <summary>
    /// timeFade only reaches StopBGM; the channels stop at once.
    /// </summary>
    public void StopAll(float timeFade = 0)
    {
        foreach (AudioSource source in channels)
        {
            if (source.isPlaying)
                source.Stop();
        }
        StopBGM(timeFade);
    }

    #region ----------------- Sound Effect Management -----------------

    public enum SOUND_EFFECT
    {
        CLICK = 0,
        POPUP_OPEN = 1,
        POPUP_CLOSE = 2,
        GACHA = 3,
        EXPLOSION = 4,
    }

    public void SetVolumeSoundEffect(float value)
    {
        volumeSoundEffect = value;
    }

    /// <summary>
    /// Plays the option sound effect.
    /// </summary>
    public void PlaySoundEffect(SOUND_EFFECT option = SOUND_EFFECT.CLICK)
    {
        // An enum value with no clip falls back to CLICK (index 0), which needs soundEffect to
        // hold at least one clip.
        if ((int)option >= soundEffect.Length)
        {
            option = SOUND_EFFECT.CLICK;
            Debug.LogError("NOT FIND SOUND EFFECT");
        }
        // Effects use volumeSoundEffect directly, and each call replaces the clip on the single
        // soundSource, cutting off any effect still playing.
        soundSource.volume = volumeSoundEffect;
        soundSource.clip = soundEffect[(int)option];
        soundSource.Play();
    }
    #endregion


    #region ----------------- BGM Management -----------------

    /// <summary>
    /// isPlayBGM is cleared at once, so PlayBGM can start a new track while this fade is still
    /// running; PlayBGM then ends the fade.
    /// </summary>
    public void StopBGM(float timeFade = 0.5f)
    {
        // The tween is kept in fadeBGM so that PlayBGM can Kill it; otherwise the OnComplete Stop
        // of an old fade would halt the newly started track.
        fadeBGM = bgmSource.DOFade(0, timeFade).OnComplete(() =>
        {
            bgmSource.Stop();
        }).Play();
        isPlayBGM = false;
    }

    /// <summary>
    /// Disables the volume bgm with tween fade action.
    /// </summary>
    public void DisableVolumeBGM()
    {
        bgmSource.DOFade(0, 1).Play();
    }

    /// <summary>
    /// Enables the volume bgm with tween fade action.
    /// </summary>
    public void EnableVolumeBGM()
    {
        bgmSource.DOFade(1, 1).Play();
    }

    /// <summary>
    /// Plays a random bgm if none is playing.
    /// </summary>
    public void PlayBGM()
    {
        // The guard keeps repeated calls from switching tracks while one is playing.
        if (!isPlayBGM)
        {
            fadeBGM.Kill();
            int index = Random.Range(0, bgm.Length);
            // Music plays at 60% of volumeMultiplier: 0.6 with the default option of 1, and silent
            // when the option is 0.
            bgmSource.volume = volumeMultiplier * 0.6f;
            bgmSource.clip = bgm[index];
            bgmSource.loop = true;
            bgmSource.Play();
            isPlayBGM = true;
        }
    }
    #endregion



    private void SetUpSoundSetting()
    {
        // Both options are PlayerPrefs ints with a default of 1, so a stored 0 mutes that output.
        volumeSoundEffect = PlayerPrefs.GetInt(GameConst.OPTION_SOUND, 1);
        volumeMultiplier = PlayerPrefs.GetInt(GameConst.OPTION_MUSIC, 1);
        GameObject sound = new GameObject("soundSource");
        // HideAndDontSave keeps the generated sources out of the hierarchy and out of saved
        // scenes.
        sound.hideFlags = HideFlags.HideAndDontSave;
        sound.transform.parent = transform;
        soundSource = sound.AddComponent<AudioSource>();

        GameObject bgm = new GameObject("bgmSource");
        bgm.hideFlags = HideFlags.HideAndDontSave;
        bgm.transform.parent = transform;
        bgmSource = bgm.AddComponent<AudioSource>();
    }

    /// <summary>
    /// A clip added after Start only joins the list; soundTable is not updated, so PlaySound cannot
    /// find it by name.
    /// </summary>
    public void AddSounds(AudioClip songName)
    {
        sounds.Add(songName);
    }

    #region Inline Classes
    [System.Serializable]
    public class SoundCategory
    {
        public string name;
        public List<AudioClip> sounds;
    }
    #endregion
}
