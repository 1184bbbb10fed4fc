/*
 * Plays the PressDown and PressUp animator states as the object is pressed and released. It uses
 * an NGUI event listener already present on the same object.
 */
using UnityEngine;

public class UIAnimButton : MonoBehaviour {
	public float _delayClick;
	public Animator _anim;
	private UIEventListener _listener;

	// Use this for initialization
	void Start () {
		init();
	}

	void init()
	{
		// No listener is added if none exists, and the press animation then never plays.
		if(gameObject.GetComponent<UIEventListener>())
		{
			_listener = gameObject.GetComponent<UIEventListener>();
			_listener.onPress += press;
		}

		if(_anim == null && gameObject.GetComponent<Animator>())
		{
			_anim = gameObject.GetComponent<Animator>();
		}
	}

	void press(GameObject go,bool isPressed)
	{
        // Skipped while the shared click flag is set.
        if (AppEvents.Instance().isClicking) {
            return;
        }

		if(_anim != null)
		{
			if(isPressed)
			{
				_anim.Play("PressDown");
			}
			else
			{
				_anim.Play("PressUp");
			}
		}
	}
}
