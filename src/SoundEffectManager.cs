/*
 * Builds a name-to-clip table from the inspector's soundEffects in Awake and plays clips by name
 * through NGUITools. Playback is skipped when the sound switch in the option data is off or the
 * name is unknown. PlaySoundEffect can delay playback with a coroutine, and UIClickSoundPlay gives
 * way to a button's own UIPlaySound clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundEffectManager : MonoBehaviour
{
	public AudioClip[] soundEffects;
    // Use this for initialization
	void Awake()
    {
        mInst = this;
		Init();
	}
	
	Dictionary<string, AudioClip> 	_dicSoundAudioClip;
	public static SoundEffectManager sharedSoundManager()
	{
		return mInst;
	}
	
	public static SoundEffectManager mInst = null;

	private void Init()
	{
		_dicSoundAudioClip = new Dictionary<string, AudioClip>();
		foreach (AudioClip clip in soundEffects) {
			if (clip != null) {
				// Add throws if two clips share a name, which ends Init at that clip.
				_dicSoundAudioClip.Add(clip.name, clip);
			}
		}
	}
	
	private AudioClip getAudioClip(string soundName)
	{
		AudioClip result = null;
		if (!_dicSoundAudioClip.TryGetValue(soundName, out result))
		{
			// A missing name logs an error and returns null, and both play methods treat null as
			// nothing to play.
			Debug.LogError("Not Find Sound:   " + soundName);
		}
		return result;
	}
	
    public void PlaySoundEffect(string soundName,float volume,float  delayTime = 0.0f)
    {
		if (!WZLZDataManager.Instance().OptionData.GetSoundSwitch())
            return;

		AudioClip audioClip = getAudioClip(soundName);
		if(audioClip == null)
			return;

        // A delay of zero or less plays at once. The delayed path needs this component to stay
        // active until its coroutine finishes.
        if (delayTime > 0)
        {
            StartCoroutine(delayPlaySound(delayTime, audioClip, volume));
        }
        else
        {
            NGUITools.PlaySound(audioClip, volume);
        }
    }
    
    private IEnumerator delayPlaySound(float delay,AudioClip audioClip,float volume)
    {
        yield return new WaitForSeconds(delay);
        NGUITools.PlaySound(audioClip, volume);
    }
    
	public void UIClickSoundPlay(GameObject gameObject,string soundName,float  volume)
    {
        if (!WZLZDataManager.Instance().OptionData.GetSoundSwitch())
            return;

		AudioClip audioClip = getAudioClip(soundName);
		if(audioClip == null)
			return;

        // 按钮有特效音的不读取按钮音
        if (gameObject.GetComponent<UIPlaySound>())
        {
            UIPlaySound temp = gameObject.GetComponent<UIPlaySound>();
            // Only a UIPlaySound that has a clip suppresses this sound; one with an empty clip
            // still lets it play.
            if (temp.audioClip != null)
                return;
        }
        NGUITools.PlaySound(audioClip, volume);
    }
}
