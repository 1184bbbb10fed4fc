/*
 * Plays a win celebration. Play stores a completion callback and starts two voice clips. A chain
 * of Invoke timers then builds a DragonBones character under nodeGirl, starts the particle
 * systems, fires the callback and destroys this GameObject, whose OnDestroy disposes the armature.
 * With the default values, measured from Play, the character appears at 0.5 s, the particles start
 * at 2.7 s, the callback runs at 3.8 s and the object is destroyed at 4.3 s.
 */
using UnityEngine;
using DragonBones;

public class AnimSuccess : MonoBehaviour {
    public delegate void delegateAnimatorDone();
    private delegateAnimatorDone cbAnimatorDone;
    public GameObject nodeGirl;
    public ParticleSystem[] particles;
    private UnityArmatureComponent _armature;
    public float disappearTime = 3.3f;
    public float sparkDelay = 2.2f;

    
    public void Play(delegateAnimatorDone cb)
    {
        this.cbAnimatorDone = cb;
        // Invoke finds methods by their string name, so renaming startAnim or any method it
        // schedules silently breaks the sequence.
        Invoke("startAnim", 0.5f);
        SoundEffectManager.sharedSoundManager().PlaySoundEffect("VoiceGameWin", 0.88f, 0.2f);
        SoundEffectManager.sharedSoundManager().PlaySoundEffect("VoiceHappy", 0.88f, 1.95f);
    }

    private void startAnim()
    {
        // The timers below are scheduled even when createGirl returns early without building an
        // armature.
        createGirl();
        Invoke("activeParticles", this.sparkDelay);
        Invoke("AimatorDone", this.disappearTime);
        Invoke("destory", this.disappearTime + 0.5f);
    }

    private void activeParticles()
    {
        foreach(ParticleSystem paticle in particles)
        {
            paticle.Play();
        }
    }

	void Update () {
		
	}

    private void createGirl()
    {
        int ratio = 100;
        _armature = UnityFactory.factory.BuildArmatureComponent("JumpingGirlNew");
        if (_armature == null)
        {
            Debug.LogWarning("Can NOT Find DragonBone JumpingGirl ");
            return ;
        }
        GameObject objectArmature = _armature.gameObject;

        objectArmature.transform.parent = this.nodeGirl.transform;
        objectArmature.transform.localPosition = new Vector3(0, 0, -100f);
        objectArmature.transform.localEulerAngles = Vector3.zero;
        Vector3 tmpScale = objectArmature.transform.localScale;
        // x and y are set to ratio (100), while the armature's existing z scale is kept.
        objectArmature.transform.localScale = new Vector3(ratio, ratio, tmpScale.z);

        _armature.sortingLayerName = WZLZDefine.TopLayer;
        _armature.animation.Play("movie", 1);
    }

    public void AimatorClose()
    {
        // Only the particles are stopped; the armature and any pending timers keep running.
        hideParticles();
    }


    private void hideParticles()
    {
        foreach (ParticleSystem paticle in particles)
        {
            paticle.Stop();
        }

    }

    public void AimatorDone()
    {
        if (cbAnimatorDone != null)
        {
            cbAnimatorDone();
        }
    }

    private void destory()
    {
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        if (_armature != null)
            _armature.Dispose(true);
    }
}
