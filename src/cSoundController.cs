/*
 * Plays background music and sound effects. Each one is a new GameObject with an AudioSource,
 * found through a lazily created singleton. Two names count as background music: their sources
 * loop, are kept one per name in a dictionary, and can be paused and resumed. Every other sound is
 * an effect that is tracked in a list and destroys its object after the clip's length. Sounds can
 * be delayed, with Update playing them once the delay has passed. Effects can also be limited to
 * one live copy through m_ClipExistList. Only the names in m_RealTimeSoundFilenameArray are
 * unloaded from cResourceController when a sound is stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public class cSoundController : MonoBehaviour
{
  /// <summary>
  /// The only clips unloaded after stopping. f_IsBGMusic keeps its own copy of these names, so
  /// changing one list does not change the other.
  /// </summary>
  private string[] m_RealTimeSoundFilenameArray = {
    "grassland",
    "ingame_bg",
  };

  private class ClipInfo
  {
    public AudioSource audioSource {get; set;}
    public string clipName {get; set;}
  }
  private List<ClipInfo> m_ClipInfoList = new List<ClipInfo>();
  /// <summary>
  /// Names of effects played with canDuplicate false that are still considered live. A name here
  /// blocks another copy of that effect.
  /// </summary>
  private List<string> m_ClipExistList = new List<string>();

  private Dictionary<string, ClipInfo> m_BGMusicDictionary = new Dictionary<string, ClipInfo>();

  bool m_IsPauseBGMusic;
  bool m_IsStopSFX;

  public bool isPauseBGMusic {get {return m_IsPauseBGMusic;}}
  public bool isStopSFX {get {return m_IsStopSFX;}}

  struct DELAY_SOUND
  {
    public float m_StartTime;
    public float m_TotalTime;
    public string m_SoundName;
  }
  List<DELAY_SOUND> m_DelaySoundList = new List<DELAY_SOUND>();
  /// <summary>
  /// The last background track asked for, kept even while paused, so that f_TurnOnBGMusic can
  /// restart it.
  /// </summary>
  string m_PlayingBGMusic = string.Empty;

  #region For Singleton
  private static cSoundController instance = null;
  public static cSoundController Instance
  {
    get
    {
      if (instance == null)
      {
        // Reuses a controller already in the scene. If there is none, a new GameObject is created
        // with the component attached.
        instance = (cSoundController)FindObjectOfType(typeof(cSoundController));
      }
      if (instance == null)
      {
        instance = new GameObject("cSoundController").AddComponent<cSoundController>();
      }
      return instance;
    }
  }
  #endregion

  void Update()
  {
    var currenTime = Time.time;
    for (int i = 0; i < m_DelaySoundList.Count; ++i)
    {
      // A sound queued at time 10.0 with a 1.5 second delay plays on the first frame at or after
      // 11.5.
      if (currenTime - m_DelaySoundList[i].m_StartTime >= m_DelaySoundList[i].m_TotalTime)
      {
        f_PlayMusic(m_DelaySoundList[i].m_SoundName);
        m_DelaySoundList.RemoveAt(i);
        // Steps back after RemoveAt so that the entry shifted into slot i is not skipped.
        i--;
      }
    }
  }

  /// <summary>
  /// Only queues the sound. It plays later, in Update, through the other overload with canDuplicate
  /// true.
  /// </summary>
  public void f_PlayMusic(string soundName, float delayTime)
  {
    DELAY_SOUND delaySound = new DELAY_SOUND();
    delaySound.m_SoundName = soundName;
    delaySound.m_StartTime = Time.time;
    delaySound.m_TotalTime = delayTime;
    m_DelaySoundList.Add(delaySound);
  }
  public void f_PlayMusic(string soundName, bool canDuplicate = true)
  {
    if (soundName == string.Empty)
    {
      cLog.Instance.f_Debug("Sound empty");
      return;
    }

    // Music
    if (f_IsBGMusic(soundName)) // BG mucsic
    {
      // Set last playing music
      m_PlayingBGMusic = soundName;

      // Check [is not pause]
      if (m_IsPauseBGMusic)
      {
        return;
      }

      // Exsit in dictionary
      if (m_BGMusicDictionary.ContainsKey(soundName))
      {
        // A track that already has a source is replayed instead of getting a second object.
        m_BGMusicDictionary[soundName].audioSource.Play();
        return;
      }
    }
    // SFX
    else
    {
      if (m_IsStopSFX)
      {
        return;
      }
    }// SFX

    // Check [can duplicate effect]
    if (!canDuplicate)
    {
      // Exsit
      if (m_ClipExistList.Contains(soundName))
      {
        return;
      }
    }

    // Load file
    AudioClip soundClip = cResourceController.Instance.f_GetAudioClip(soundName);
    if (soundClip == null)
    {
      Debug.LogError("Khong ton tai Audio Clip name = " + soundName);
      return;
    }

    // Create GameObject & AudioSource component
    AudioSource shootSource = f_CreateGameObjectOfClip(soundClip, 1f, f_IsBGMusic(soundName));

    // Play
    if (f_IsBGMusic(soundName)) // BG mucsic
    {
      if (!m_IsPauseBGMusic)
      {
        shootSource.Play();
      }
    }
    else                        // SFX
    {
      if (!m_IsStopSFX)
      {
        shootSource.Play();
      }
    }

    // Save cache
    ClipInfo clipInfo = new ClipInfo();
    clipInfo.audioSource = shootSource;
    clipInfo.clipName = soundName;

    // Save BG music to dictionary
    if (f_IsBGMusic(soundName))
    {
      m_BGMusicDictionary.Add(soundName, clipInfo);
    }
    else
    {
      m_ClipInfoList.Add(clipInfo);

      // Check [can duplicate effect]
      if (!canDuplicate)
      {
        // Only effects played with canDuplicate false are recorded here, which is what blocks the
        // next copy.
        m_ClipExistList.Add(soundName);
      }
    }
  }
  public void f_StopAndDestroyMusic(string soundName)
  {
    if (f_IsBGMusic(soundName))
    {
      // Clears the remembered track so that f_TurnOnBGMusic will not restart it.
      if (m_PlayingBGMusic == soundName)
      {
        m_PlayingBGMusic = string.Empty;
      }

      if (m_BGMusicDictionary.ContainsKey(soundName))
      {
        m_BGMusicDictionary[soundName].audioSource.Stop();
        Destroy(m_BGMusicDictionary[soundName].audioSource.gameObject);
        m_BGMusicDictionary.Remove(soundName);
        
        // Unload
        f_UnloadAudioClip(soundName);
      }
    }
    else
    {
      for (int i = 0; i < m_ClipInfoList.Count; ++i)
      {
        // Effects that have already destroyed themselves compare equal to null in Unity. They are
        // pruned and unloaded as the loop walks the list, but only up to the first entry that
        // matches.
        if (m_ClipInfoList[i].audioSource == null)
        {
          // Remove exist
          if (m_ClipExistList.Contains(m_ClipInfoList[i].clipName))
          {
            m_ClipExistList.Remove(m_ClipInfoList[i].clipName);
          }

          // Unload
          f_UnloadAudioClip(m_ClipInfoList[i].clipName);

          m_ClipInfoList.RemoveAt(i);
          i--;
        }
        else if (m_ClipInfoList[i].clipName == soundName)
        {
          // Remove exist
          if (m_ClipExistList.Contains(m_ClipInfoList[i].clipName))
          {
            m_ClipExistList.Remove(m_ClipInfoList[i].clipName);
          }

          m_ClipInfoList[i].audioSource.Stop();
          Destroy(m_ClipInfoList[i].audioSource.gameObject);
          
          // Unload
          f_UnloadAudioClip(m_ClipInfoList[i].clipName);
          
          m_ClipInfoList.RemoveAt(i);
          // Only the first live copy with this name is stopped.
          return;
        }
      }
    }
  }
  public void f_TurnOffBGMusic()
  {
    // Pause music
    foreach (var keyPair in m_BGMusicDictionary)
    {
      // Sources are paused, not destroyed, so they stay in the dictionary and can be played again.
      keyPair.Value.audioSource.Pause();
    }

    m_IsPauseBGMusic = true;
  }
  public void f_TurnOnBGMusic()
  {
    if (m_IsPauseBGMusic)
    {
      m_IsPauseBGMusic = false;

      if (m_PlayingBGMusic != string.Empty)
      {
        // Goes back through f_PlayMusic, which finds the cached source and plays it.
        f_PlayMusic(m_PlayingBGMusic);
      }
    }
  }
  public void f_SwitchOnOffBGMusic()
  {
    if (m_IsPauseBGMusic)
    {
      f_TurnOnBGMusic();
    }
    else
    {
      f_TurnOffBGMusic();
    }
  }
  public void f_TurnOffSFX()
  {
    // Stop music & Unload AudioClip
    for (int i = 0; i < m_ClipInfoList.Count; ++i)
    {
      // Check [not null]
      if (m_ClipInfoList[i].audioSource != null)
      {
        m_ClipInfoList[i].audioSource.Stop();

        // Unload
        f_UnloadAudioClip(m_ClipInfoList[i].clipName);

        Destroy(m_ClipInfoList[i].audioSource.gameObject);
      }
    }
    m_ClipInfoList.Clear();
    m_ClipExistList.Clear();

    // After this, effects are not created at all until f_TurnOnSFX is called. f_TurnOnSFX only
    // clears this flag and starts nothing.
    m_IsStopSFX = true;
  }
  public void f_TurnOnSFX()
  {
    m_IsStopSFX = false;
  }
  public void f_SwitchOnOffSFX()
  {
    if (m_IsStopSFX)
    {
      f_TurnOnSFX();
    }
    else
    {
      f_TurnOffSFX();
    }
  }
  /// <summary>
  /// Destroys every sound but leaves the pause and stop flags and m_PlayingBGMusic as they are.
  /// </summary>
  public void f_StopAllMusic()
  {
    // Stop & Destroy bg music
    foreach (var keyPair in m_BGMusicDictionary)
    {
      keyPair.Value.audioSource.Stop();

      // Unload
      f_UnloadAudioClip(keyPair.Value.clipName);

      Destroy(keyPair.Value.audioSource.gameObject);
    }
    m_BGMusicDictionary.Clear();


    // Stop & Destroy effect
    for (int i = 0; i < m_ClipInfoList.Count; ++i)
    {
      // Check [not null]
      if (m_ClipInfoList[i].audioSource != null)
      {
        m_ClipInfoList[i].audioSource.Stop();

        // Unload
        f_UnloadAudioClip(m_ClipInfoList[i].clipName);

        Destroy(m_ClipInfoList[i].audioSource.gameObject);
      }
    }
    m_ClipInfoList.Clear();
    m_ClipExistList.Clear();
  }

  /// <summary>
  /// Only removes the name from the no-duplicate list, so that effect can be played again. It
  /// destroys nothing.
  /// </summary>
  public void f_DestroyGameObject(string soundName)
  {
    // Remove exist
    if (m_ClipExistList.Contains(soundName))
    {
      m_ClipExistList.Remove(soundName);
    }
  }

  #region Utility
  /// <summary>
  /// Names outside m_RealTimeSoundFilenameArray stay loaded in cResourceController.
  /// </summary>
  void f_UnloadAudioClip(string soundName)
  {
    for (int i = 0; i < m_RealTimeSoundFilenameArray.Length; ++i)
    {
      if (soundName == m_RealTimeSoundFilenameArray[i])
      {
        cResourceController.Instance.f_UnloadAudioClip(soundName);
      }
    }
  }
  bool f_IsBGMusic(string soundName)
  {
    switch (soundName)
    {
      case "grassland":
      case "ingame_bg":
        return true;

      default:
        return false;
    }
  }
  AudioSource f_CreateGameObjectOfClip(AudioClip clip, float volume, bool isLoop)
  {
    // Create GameObject
    GameObject obj = new GameObject("Audio: " + clip.name);
    obj.transform.position = new Vector3(0f, 0, 0f);

    // Create AudioSource component
    AudioSource source = obj.AddComponent<AudioSource>();
    source.clip = clip;
    source.volume = volume;
    source.loop = isLoop;

    // For normal sound -> must automatic destroy
    if (!isLoop)
    {
      // Non-looping sounds get a cSoundDestroyController that holds the clip name. The object is
      // destroyed after clip.length seconds, so its list entry later reads as null.
      cSoundDestroyController cDestroy = obj.AddComponent<cSoundDestroyController>();
      cDestroy.m_SoundName = clip.name;
      //destroy the host after the clip has played
      Destroy (obj, clip.length);
    }

    return source;
  }
  #endregion
}
