using UnityEngine;

/// <summary>
/// A set of clips to pick from, so repeated sounds vary.
/// </summary>
public class AudioSet : ScriptableObject
{
    public AudioClip[] clips;

    public AudioClip randomClip => clips[Random.Range(0, clips.Length)];
}
