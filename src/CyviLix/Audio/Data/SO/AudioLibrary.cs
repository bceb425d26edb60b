/*
 * A ScriptableObject asset that maps UI sound types, music types and string ids to clips with
 * their playback settings. UI and music lookups go through dictionaries that BuildCache fills
 * lazily from the serialized lists on the first TryGetUISound or TryGetMusic call. SFX lookups
 * read _sfx directly. Each Try method fills its out values with defaults first, so on a miss the
 * caller gets a null clip and neutral settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyviLix.Audio.Data.SO
{
  [CreateAssetMenu(fileName = "AudioLibrary", menuName = "Audio/Audio Library")]
  public class AudioLibrary : ScriptableObject
  {
    [Serializable]
    public class SoundEntry
    {
      public AudioClip clip;
      /// <summary>
      /// The inspector limits volume to 0–2 and priority to 0–256.
      /// </summary>
      [Range(0f, 2f)] public float volume = 1f;
      [Range(0, 256)] public int priority = 128;
    }

    [Serializable]
    public class UISoundEntry : SoundEntry
    {
      public UISoundType type;
    }

    [Serializable]
    public class MusicEntry : SoundEntry
    {
      public MusicType type;
      public bool loop = true;
    }

    [SerializeField] private List<UISoundEntry> _uiSounds = new();
    [SerializeField] private List<MusicEntry> _music = new();

    [SerializeField] private Dictionary<string, SoundEntry> _sfx = new();

    private Dictionary<UISoundType, UISoundEntry> _uiCache;
    private Dictionary<MusicType, MusicEntry> _musicCache;

    /// <summary>
    /// BuildCache fills both caches in one call, so a first lookup of either kind prepares the
    /// other too. Entries without a clip are left out. When two entries share a type, the later one
    /// in the list wins. The caches are not rebuilt afterwards, so later changes to the lists are
    /// not seen while they are set.
    /// </summary>
    private void BuildCache()
    {
      _uiCache = new Dictionary<UISoundType, UISoundEntry>();
      foreach (UISoundEntry entry in _uiSounds)
        if (entry.clip != null)
          _uiCache[entry.type] = entry;

      _musicCache = new Dictionary<MusicType, MusicEntry>();
      foreach (MusicEntry entry in _music)
        if (entry.clip != null)
          _musicCache[entry.type] = entry;

      Debug.Log($"Cache: {_uiCache.Count} UI, {_musicCache.Count} Music");
    }

    public bool TryGetUISound(UISoundType type, out AudioClip clip, out float volume, out int priority)
    {
      clip = null;
      volume = 1f;
      priority = 128;

      if (_uiCache == null) BuildCache();

      if (_uiCache.TryGetValue(type, out UISoundEntry entry))
      {
        clip = entry.clip;
        volume = entry.volume;
        priority = entry.priority;
        return true;
      }

      return false;
    }

    public bool TryGetMusic(MusicType type, out AudioClip clip, out float volume, out bool loop)
    {
      clip = null;
      volume = 1f;
      // On a miss, loop comes back false, even though a MusicEntry defaults to looping.
      loop = false;

      if (_musicCache == null)
        BuildCache();

      if (_musicCache.TryGetValue(type, out MusicEntry entry))
      {
        clip = entry.clip;
        volume = entry.volume;
        loop = entry.loop;
        return true;
      }

      return false;
    }

    public bool TryGetSFX(string id, out AudioClip clip, out float volume)
    {
      clip = null;
      volume = 1f;

      // An id whose entry has no clip counts as a miss, the same as in the cached lookups.
      if (_sfx.TryGetValue(id, out SoundEntry entry) && entry.clip != null)
      {
        clip = entry.clip;
        volume = entry.volume;
        return true;
      }

      return false;
    }
  }
}
