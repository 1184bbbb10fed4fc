/*
 * After Play, watches the Animator's layer-0 state every frame. A state tagged "Over" runs the
 * callback and destroys the object, and one tagged "Close" calls the overridable AimatorClose
 * hook.
 */
using UnityEngine;

public class AnimatorController : MonoBehaviour
{
    public delegate void delegateAnimatorDone();
    private delegateAnimatorDone cbAnimatorDone;
    private Animator animator;
    public virtual void Play(delegateAnimatorDone cb)
    {
        this.cbAnimatorDone = cb;
        // Update reads this cached Animator, so Play must be called before the first frame update.
        this.animator = this.gameObject.GetComponent<Animator>();
    }

    void Update()
    {
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.IsTag("Over"))
        {
            AimatorDone();
        }
        if (stateInfo.IsTag("Close"))
        {
            AimatorClose();
        }
    }

    public virtual void AimatorClose()
    {
    }

    public virtual void AimatorDone()
    {
        if (cbAnimatorDone != null)
        {
            cbAnimatorDone();
        }
        GameObject.Destroy(this.gameObject);
    }
    
}
