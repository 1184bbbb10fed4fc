/*
 * Plays named background music through this object's AudioSource and exposes the component through
 * a static reference set in Awake. Init builds a name-to-clip lookup from the bgMusics array.
 * PlayBGMusic checks the option switch, resolves the clip by name, skips it if that clip is
 * already playing, then plays it. MusicSwitch pauses or resumes playback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 背景音乐
/// </summary>
public class BackGroundMusicManager : MonoBehaviour
{
    public AudioClip[] bgMusics;

    /// <summary>
    /// Assigned in Awake, so it is null before any instance wakes, and a later instance replaces
    /// it.
    /// </summary>
    public static BackGroundMusicManager mInst = null;

    private AudioSource audioSource;
    private Dictionary<string, AudioClip> _dicMusicAudioClip;//背景音乐

    /// <summary>
    /// 返回背景音乐单例
    /// </summary>
    /// <returns></returns>
    public static BackGroundMusicManager sharedMusicManager()
    {
        return mInst;
    }
    void Awake()
    {
        mInst = this;
        Init();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init()
    {
        audioSource = gameObject.GetComponent<AudioSource>();

        _dicMusicAudioClip = new Dictionary<string, AudioClip>();
        foreach (var ass in bgMusics)
        {
            // Null entries are skipped; two clips sharing a name make Add throw.
            if (ass != null)
                _dicMusicAudioClip.Add(ass.name, ass);
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="musicName">Music name.</param>
    public void PlayBGMusic(string musicName, float volume)
    {
        if (!WZLZDataManager.Instance().OptionData.GetMusicSwitch())
            return;
        AudioClip tmp = getAudioClip(musicName);
        if (tmp == null)
            return;
        // Prevents restarting a clip that is already playing.
        if (audioSource.clip == tmp && audioSource.isPlaying)
            return;

        audioSource.clip = tmp;
        audioSource.Play();
        // Values outside 0 to 1 are clamped, so 1.5 becomes 1.
        audioSource.volume = Mathf.Clamp(volume, 0f, 1f);
    }

    /// <summary>
    /// 获取AudioClip
    /// </summary>
    /// <returns>The audio clip.</returns>
    /// <param name="musicName">Music name.</param>
    AudioClip getAudioClip(string musicName)
    {
        AudioClip _audio = null;
        // Unknown names log a warning and return null, which PlayBGMusic ignores.
        if (!_dicMusicAudioClip.TryGetValue(musicName, out _audio))
        {
            Debug.LogWarning("Not Find Music:   " + musicName);
        }

        return _audio;
    }

    /// <summary>
    /// 背景音乐开关
    /// </summary>
    /// <param name="isOpen">If set to <c>true</c> is open.</param>
    public void MusicSwitch(bool isOpen)
    {
        if (isOpen)
        {
            // Play is called only when nothing is playing, so an active clip is not interrupted.
            if (!audioSource.isPlaying)
                audioSource.Play();
        }
        else
            audioSource.Pause();
    }

}
