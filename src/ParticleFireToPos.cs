/*
 * Aims a particle system at a target and sets particle lifetime so that particles moving at the
 * velocity-limit speed just cover the distance. FireToTarget returns that lifetime as the flight
 * time and plays the system now, or after a delay through Invoke.
 */
using UnityEngine;

public class ParticleFireToPos : MonoBehaviour {
	
	public ParticleSystem particles; 
	public GameObject goTarget;
	
	float _duration;

	private void Awake()
	{
		particles.Stop();
	}
	
	public float FireToTarget(GameObject go, Vector3 fixRotation, float delay = 0)
	{
		goTarget = go;
        _duration = 0;

        float distance =  Vector3.Distance(base.gameObject.transform.position, goTarget.transform.position);
		float limit = particles.limitVelocityOverLifetime.limit.constant;

		// For example, a distance of 10 with a limit of 5 gives a lifetime and return value of 2
		// seconds.
		float dur = distance/limit;
		particles.startLifetime = dur;
		this.gameObject.transform.LookAt(goTarget.transform);
		this.gameObject.transform.Rotate(fixRotation);
		if(delay != 0)
		{
			Invoke("PlayEffect", delay);
		}
		else
		{
			particles.Play();
		}

		return dur;
	}
	
	void PlayEffect()
	{
		particles.Play();
	}

}
