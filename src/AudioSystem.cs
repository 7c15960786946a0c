/*
 * Holds one AudioSource for background music; AudioSourceIN must run before BGMPlaye, which
 * replaces the clip and the loop setting and starts playing.
 */
using UnityEngine;

public static class AudioSystem
{
    static AudioSource Audio;//BGMを鳴らすAudioSource

    public static void AudioSourceIN()//ロビー開始時にBGM用のオブジェクトを作る
    {
        Audio = new GameObject("AudioSystem").AddComponent<AudioSource>();
    }

    public static void BGMPlaye(AudioClip clip, bool loop)//BGMを再生
    {
        Audio.clip = clip;
        Audio.loop = loop;
        Audio.Play();
    }
}
