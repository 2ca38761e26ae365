/*
 * Keeps background music going by starting a random clip from the list whenever the attached
 * AudioSource falls silent.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour {
  public List<AudioClip> clips;

  // Update is called once per frame
  public void Update () {
    if (!audio.isPlaying) {
      PlayRandomSong();
    }
  }

  protected void PlayRandomSong() {
    // Integer Range excludes its upper bound, so every clip can be picked; the list must not be
    // empty.
    audio.clip = clips[Random.Range(0, clips.Count)];
    audio.Play();
  }
}
