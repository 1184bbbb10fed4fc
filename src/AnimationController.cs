/*
 * Plays the default clip of every direct child's Animation component at once and waits for the
 * longest clip. It then runs an optional callback and destroys this GameObject. getDuration finds
 * the same longest length without playing anything.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour
{
    public delegate void delegateAnimationDone();
    private delegateAnimationDone cbAnimationDone;

    float maxLength = 0;
    public void play()
    {
        play(null);
    }


    public void play(delegateAnimationDone cb)
    {
        cbAnimationDone = cb;
        Transform animationGroup = transform;

        // Iterating a Transform visits only its direct children. For clips of 1.2 s and 2.5 s the
        // wait becomes 2.5 s, and with no animated children it is 0.
        foreach (Transform animationTrans in animationGroup)
        {
            Animation animation = animationTrans.gameObject.GetComponent<Animation>();
            if (animation != null && animation.clip)
            {
                if (animation.clip.length > this.maxLength)
                {
                    maxLength = animation.clip.length;
                }
                animation.Play(animation.clip.name);
            }

        }

        Invoke("animationDone", maxLength);
    }

    public float getDuration()
    {
        float duration = 0;
        Transform animationGroup = transform;

        foreach (Transform animationTrans in animationGroup)
        {
            Animation animation = animationTrans.gameObject.GetComponent<Animation>();
            if (animation != null && animation.clip)
            {
                if (animation.clip.length > duration)
                {
                    duration= animation.clip.length;
                }
            }

        }
        return duration;
    }

    private void animationDone()
    {
        if (cbAnimationDone != null)
        {
            cbAnimationDone();
        }
        // The object is destroyed after the callback runs, so the callback can still use it.
        GameObject.Destroy(this.gameObject);
    }


}
