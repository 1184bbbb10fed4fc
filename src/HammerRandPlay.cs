/*
 * Each frame while _active is set, plays a randomly chosen hammer clip on the Animator whenever
 * layer 0 is back in its Default state.
 */
using UnityEngine;

public class HammerRandPlay : MonoBehaviour {

    public Animator animHammer;

    public bool _active = true;

	// Use this for initialization
	void Start () {
	    if(animHammer == null)
	    {
	        animHammer = gameObject.GetComponent<Animator>();
	    }
	}
	
	// Update is called once per frame
	void Update () {
	    if(animHammer != null && _active)
	    {
            if(animHammer.GetCurrentAnimatorStateInfo(0).IsName("Default"))
            {
                // Integer Random.Range excludes its upper bound 4, so the names are chuizi01,
                // chuizi02 or chuizi03.
                string tName = "chuizi0" + Random.Range(1,4).ToString();
                animHammer.Play(tName);
            }
	    }
	}
}
