/*
 * Pooled hit effect. Awake caches each colored particle system's start color. PlayEffect either
 * restores those colors or tints every system with one given color. DestroySelf sends the object
 * back to its pool one second later and then deactivates it. Unlike the broken-block effect, it
 * has no light to fade.
 */
using System.Collections;
using UnityEngine;
using UniPool;

namespace SnakeBalls
{
    [SelectionBase]
    [AddComponentMenu("SnakeBalls/BlockFxHitting")]
    public class BlockFxHitting : PoolInstance
    {
        public float LightIntensityMult = -0.5f;

        public ParticleSystem[] coloredParticles;

        public string skinColorName = "BlockFx";
        
        private ParticleSystemRenderer particleSystemRenderer;
        private string sortingLayerName_save;
        private int layer_save;
        
        public float ParticleDelayTime = 1f;

        private float curTime;
        

        private ParticleSystem.MinMaxGradient[] originalColors;
        

        void Awake()
        {
            // One entry per particle system, indexed alongside coloredParticles; PlayEffect()
            // relies on both arrays keeping the same length.
            originalColors = new ParticleSystem.MinMaxGradient[coloredParticles.Length];
            for (int i = 0; i < originalColors.Length; i++)
            {
                originalColors[i] = coloredParticles[i].main.startColor;
            }
        }

        void OnEnable()
        {
            curTime = 0f;
        }


        /// <summary>
        /// Starts a coroutine on this component, so the object must be active when this is called.
        /// </summary>
        public void DestroySelf()
        {
            StartCoroutine(DelayDestroy());
        }


        public void PlayEffect()
        {
            for (int i = 0; i < coloredParticles.Length; i++)
            {
                // MainModule is a struct that writes through to its particle system, so setting
                // startColor on this local copy still changes the system.
                ParticleSystem.MainModule mainModule = coloredParticles[i].main;
                mainModule.startColor = originalColors[i];
            }
        }

        public void PlayEffect(Color color)
        {
            for (int i = 0; i < coloredParticles.Length; i++)
            {
                ParticleSystem.MainModule mainModule = coloredParticles[i].main;
                // The same color replaces every system's start color. Calling PlayEffect()
                // afterwards restores the cached ones.
                mainModule.startColor = color;
            }
        }

        private IEnumerator DelayDestroy()
        {
            yield return new WaitForSeconds(1);
            DestroyPoolInstance();
            this.gameObject.SetActive(false);

        }

        void OnDestroy()
        {
            
        }

        void Update()
        {
            
        }
    }
}
