/*
 * Pooled effect for a broken block. Awake caches each colored particle system's start color and
 * the attached light's intensity. PlayEffect either restores those colors or tints every system
 * with one color, and DestroySelf sends the object back to its pool one second later. While
 * active, the light dims every frame; OnEnable restores the cached intensity so a reused instance
 * starts bright again.
 */
using System.Collections;
using UnityEngine;
using UniPool;

namespace SnakeBalls
{
    [SelectionBase]
    [AddComponentMenu("SnakeBalls/BlockFx")]
    public class BlockFxBroken : PoolInstance
    {
        /// <summary>
        /// Added to the light intensity per second. The default of -0.5 removes half a unit each
        /// second.
        /// </summary>
        public float LightIntensityMult = -0.5f;

        public ParticleSystem[] coloredParticles;

        public string skinColorName = "BlockFx";
        
        private ParticleSystemRenderer particleSystemRenderer;
        private string sortingLayerName_save;
        private int layer_save;
        
        public float ParticleDelayTime = 1f;

        private float curTime;
        
        private Light light;
        private float lightIntensity;
        
        /// <summary>
        /// Indexed in step with coloredParticles, so that array must not change length after Awake.
        /// </summary>
        private ParticleSystem.MinMaxGradient[] originalColors;
        void Awake()
        {
            light = gameObject.GetComponent<Light>();
            if (light != null)
            {
                lightIntensity = light.intensity;
            }
            originalColors = new ParticleSystem.MinMaxGradient[coloredParticles.Length];
            for (int i = 0; i < originalColors.Length; i++)
            {
                originalColors[i] = coloredParticles[i].main.startColor;
            }
        }

        void OnEnable()
        {
            curTime = 0f;
            if (light != null)
            {
                light.intensity = lightIntensity;
            }
        }

        public void PlayEffect()
        {
            for (int i = 0; i < coloredParticles.Length; i++)
            {
                ParticleSystem.MainModule mainModule = coloredParticles[i].main;
                mainModule.startColor = originalColors[i];
            }
        }

        public void PlayEffect(Color color)
        {
            for (int i = 0; i < coloredParticles.Length; i++)
            {
                ParticleSystem.MainModule mainModule = coloredParticles[i].main;
                mainModule.startColor = color;
            }
        }

        /// <summary>
        /// Runs as a coroutine on this component, so the object must be active when this is called.
        /// </summary>
        public void DestroySelf()
        {
            StartCoroutine(DelayDestroy());
        }

        private IEnumerator DelayDestroy()
        {
            yield return new WaitForSeconds(1);
            DestroyPoolInstance();
            this.gameObject.SetActive(false);
        }

        void Update()
        {
            if (light != null)
            {
                // Nothing clamps the value here: at the default rate, an intensity of 1 reaches 0
                // after two seconds and keeps falling while the object stays active.
                light.intensity += LightIntensityMult * Time.deltaTime;
            }
        }
    }
}
