/*
 * Plays the background music on an AudioSource added at Init and sets it to loop, and lets callers
 * query it or start and stop it.
 */
using UnityEngine;

public class AudioManager : UnitySingleton<AudioManager> 
{
    private AudioSource audioBgm;

    public override void Init()
    {
        audioBgm = gameObject.AddComponent<AudioSource>();
        audioBgm.clip = ResourceLoader.Instance.LoadAudioClip(GameDefine.PATH_BGM);
        audioBgm.Play();
        audioBgm.loop = true;

        // Keeps this object, and so the music, alive across scene loads.
        DontDestroyOnLoad(this);
    }

    public bool IsPlaying()
    {
        return audioBgm.isPlaying;
    }

    public void PlayBackground(bool turnOn)
    {
        if (turnOn)
        {
            audioBgm.Play();
        }
        else
        {
            audioBgm.Stop();
        }
    }
}
