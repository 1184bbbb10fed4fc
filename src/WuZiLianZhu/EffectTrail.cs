/*
 * Plays the trail particle system that matches a BallColor, optionally after a delay.
 * PlayTrailEffect activates the matching system at once and starts a coroutine that waits and then
 * calls Play. A colour that matches no branch plays nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WuZiLianZhu
{
    public class EffectTrail : MonoBehaviour
    {
        public ParticleSystem particleRedTrail;
        public ParticleSystem particleBlueTrail;
        public ParticleSystem particleYellowTrail;
        public ParticleSystem particleGreenTrail;
        public ParticleSystem particleNavyTrail;
        public ParticleSystem particlePinkTrail;
        public ParticleSystem particlePurpleTrail;
        public ParticleSystem particleOrangeTrail;
        public Material trail;

        public void PlayTrailEffect(BallColor color, float delay = 0)
        {
            if (color == BallColor.Red)
            {
                particleRedTrail.gameObject.SetActive(true);
                StartCoroutine(PlayEffect(delay, particleRedTrail));
            }
            else if (color == BallColor.Blue)
            {
                particleBlueTrail.gameObject.SetActive(true);
                StartCoroutine(PlayEffect(delay, particleBlueTrail));
            }
            else if (color == BallColor.Yellow)
            {
                particleYellowTrail.gameObject.SetActive(true);
                StartCoroutine(PlayEffect(delay, particleYellowTrail));
            }
            else if (color == BallColor.Green)
            {
                particleGreenTrail.gameObject.SetActive(true);
                StartCoroutine(PlayEffect(delay, particleGreenTrail));
            }
            else if (color == BallColor.CadetBlue)
            {
                // CadetBlue maps to the orange trail, Salmon to the purple one and RosyBrown to
                // the pink one. The field names describe the effect, not the BallColor value.
                particleOrangeTrail.gameObject.SetActive(true);
                StartCoroutine(PlayEffect(delay, particleOrangeTrail));
            }
            else if (color == BallColor.Salmon)
            {
                particlePurpleTrail.gameObject.SetActive(true);
                StartCoroutine(PlayEffect(delay, particlePurpleTrail));
            }
            else if (color == BallColor.RosyBrown)
            {
                particlePinkTrail.gameObject.SetActive(true);
                StartCoroutine(PlayEffect(delay, particlePinkTrail));
            }

        }

        /// <summary>
        /// Even a zero delay defers Play to a later frame rather than playing within the call. The
        /// coroutine stops if this object is disabled or destroyed before the wait ends.
        /// </summary>
        private IEnumerator PlayEffect(float delay, ParticleSystem particle)
        {
            yield return new WaitForSeconds(delay);
            particle.Play();
        }
    }
}
