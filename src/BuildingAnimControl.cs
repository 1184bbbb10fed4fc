/*
 * Switches a building's looping animations and its one-off entry animation on or off whenever the
 * object is enabled, following two flags that must be set before enabling. Looping control pauses
 * or resumes Animators through their speed and plays or stops the listed legacy Animation
 * components. The entry animation is the Animation found once in Awake on the child named
 * "Building".
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingAnimControl : MonoBehaviour
{

    public List<Animator> lstAnimator;

    public List<Animation> lstAnimation;

    private Animation enterPopAnim;

    /// <summary>
    /// 播放idle动画
    /// </summary>
    [HideInInspector]
    public bool playIdleAnim=true;

    /// <summary>
    /// 播放初次进入的动画
    /// </summary>
    [HideInInspector]
    public bool playPopAnim=true;



    void Awake()
    {
        // The entry animation comes only from the direct child named "Building", and enterPopAnim
        // stays unassigned if that child has no Animation component.
        if (gameObject.transform.Find("Building").GetComponent<Animation>())
        {
            enterPopAnim = gameObject.transform.Find("Building").GetComponent<Animation>();
        }
    }

    void OnEnable()
    {
        PlayAnim();
    }

    void Update()
    {

    }


    /// <summary>
    /// Runs from OnEnable, so a flag changed later takes effect only on the next enable or on an
    /// explicit call to PlayAnim.
    /// </summary>
    public void PlayAnim()
    {
        if (playIdleAnim)
        {
            PlayIdleAnim();
        }
        else
        {
            StopIdleAnim();
        }

       
        if (playPopAnim)
        {
            PlayPopAnim(); 
        }
        else
        {
            StopPopAnim(); 
        }
    }

    /// <summary>
    /// 普通持续的动画
    /// </summary>
    public void PlayIdleAnim()
    {
       

        foreach (var item in lstAnimator)
        {
            item.speed = 1;
        }

        foreach (var item in lstAnimation)
        {
            item.playAutomatically = true;
            item.Play();
        }


     
    }

    /// <summary>
    /// 初始入场的动画
    /// </summary>
    public void PlayPopAnim()
    {
        enterPopAnim.playAutomatically = true;
        enterPopAnim.Play();
    }

    public void StopIdleAnim()
    {
        foreach (var item in lstAnimator)
        {
            // Speed zero freezes each Animator in its current pose without resetting it, and
            // PlayIdleAnim resumes from that pose at speed 1.
            item.speed = 0;
        }

        foreach (var item in lstAnimation)
        {
            item.playAutomatically = false;
            item.Stop();
        }
       

       
    }


    public void StopPopAnim()
    {
       
        enterPopAnim.playAutomatically = false;
        enterPopAnim.Stop();
    }
}
