using System;
using UnityEngine;

/// <summary>
/// Plays the game's music and sound effects on two AudioSources of its own object. The effect and
/// music volumes are kept in PlayerPrefs; a sound's own Volume is scaled by them. The menu music
/// starts in Start.
/// </summary>
public class SoundController : MonoBehaviour
{
    /// <summary>
    /// A clip with the volume it is played at.
    /// </summary>
    [Serializable]
    public class Sound
    {
        public AudioClip Clip;
        [Range(0f, 1f)] public float Volume = 1f;
    }

    public static SoundController Instance;

    private const string SoundVolumeKey = "SoundVolume";
    private const string BackgroundSoundVolumeKey = "BackgroundSoundVolume";

    [Header("Music")]
    public Sound Menu;
    public Sound[] BackGroundMap;
    public Sound[] BackGroundFight;

    [Header("Menu")]
    public Sound TapButton;
    public Sound ButtonNext;
    public Sound SelectLevel;
    public Sound Play;

    [Header("Heroes")]
    public Sound Attack1;
    public Sound Attack3;
    public Sound Character2Slash;
    public Sound Character3Slash;
    public Sound Character4Slash;
    public Sound Character5Slash;
    public Sound Character6Slash;
    public Sound Character7Slash;
    public Sound UltimateCharacter1;
    public Sound UltimateCharacter1_1;
    public Sound UltimateCharacter2;
    public Sound UltimateCharacter4;
    public Sound UltimateCharacter5;
    public Sound UltimateCharacter5_1;
    public Sound UltimateCharacter6;
    public Sound UltimateCharacter7;
    public Sound UltimateCharacter7_1;

    [Header("Enemies")]
    public Sound EnemyAppear;
    public Sound EnemyTakeHit;
    public Sound EnemyDie;
    public Sound Enemy1Attack;
    public Sound Enemy2Attack;
    public Sound Enemy3Attack;
    public Sound Enemy5Attack;
    public Sound Enemy7Attack;

    [Header("Bosses")]
    public Sound WarnBoss;
    public Sound BossDie;
    public Sound Boss1Explosive;
    public Sound Boss2CallEnemies;
    public Sound Boss2HandExplosive;
    public Sound Boss2Laser;
    public Sound Boss2MissleStart;
    public Sound Boss2MissleExplosive;

    [Header("Items")]
    public Sound HitCoin;
    public Sound BoxBreak;

    private AudioSource _backgroundSource;
    private AudioSource _effectSource;
    private Sound _background;

    /// <summary>
    /// Effects volume, 0 to 1; 1 until the player changes it.
    /// </summary>
    public static float SoundVolume
    {
        get { return PlayerPrefs.GetFloat(SoundVolumeKey, 1f); }
        set { PlayerPrefs.SetFloat(SoundVolumeKey, value); }
    }

    /// <summary>
    /// Music volume, 0 to 1; 1 until the player changes it. A change applies to the music playing.
    /// </summary>
    public static float BackgroundSoundVolume
    {
        get { return PlayerPrefs.GetFloat(BackgroundSoundVolumeKey, 1f); }
        set
        {
            PlayerPrefs.SetFloat(BackgroundSoundVolumeKey, value);
            if (Instance != null && Instance._background != null)
                Instance._backgroundSource.volume = Instance._background.Volume * value;
        }
    }

    /// <summary>
    /// True while effects are not muted.
    /// </summary>
    public bool OnSound
    {
        get { return SoundVolume > 0f; }
    }

    private void Awake()
    {
        Instance = this;
        _backgroundSource = gameObject.AddComponent<AudioSource>();
        _backgroundSource.playOnAwake = false;
        _backgroundSource.loop = true;
        _effectSource = gameObject.AddComponent<AudioSource>();
        _effectSource.playOnAwake = false;
    }

    private void Start()
    {
        PlayBackgroundSound(Menu);
    }

    public static void PlaySoundEffect(Sound sound)
    {
        PlaySoundEffect(sound.Clip, sound.Volume);
    }

    public static void PlaySoundEffect(AudioClip clip, float volume)
    {
        Instance._effectSource.PlayOneShot(clip, volume * SoundVolume);
    }

    /// <summary>
    /// Loops the sound as the music. Asked for the music already playing, it goes on unless
    /// restart is set, which plays it from the start.
    /// </summary>
    public static void PlayBackgroundSound(Sound sound, bool restart = false)
    {
        var source = Instance._backgroundSource;
        if (Instance._background == sound && !restart)
            return;

        Instance._background = sound;
        source.Stop();
        source.clip = sound.Clip;
        source.volume = sound.Volume * BackgroundSoundVolume;
        source.Play();
    }

    /// <summary>
    /// The button sound, for the buttons that ask for it this way.
    /// </summary>
    public void RunSound()
    {
        PlaySoundEffect(TapButton);
    }
}
