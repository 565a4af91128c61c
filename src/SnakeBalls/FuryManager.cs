/*
 * Runs the timed fury mode for the player snake. StartFury counts the activation, raises
 * onFuryStart, resets the fury particle lifetimes and shows the snake's fury particle and the
 * speed-up effect. While the game is started, Update advances the elapsed time, shrinks those
 * lifetimes linearly toward zero and calls StopFury once furyDuration is reached. StopFury raises
 * onFuryStop only if fury was running, then hides both effects. Start caches the particle modules
 * only when a player snake already exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/FuryManager")]
    public class FuryManager : MonoBehaviour
    {
        public static System.Action onFuryStart;
        public static System.Action onFuryStop;

        public float startFuryValueMin = 25;
        public float startFuryValueMax = 50;
        public float startFuryValueIncreaseStep = 5;
        public float furyDuration = 8;
        public float furySpeedMultiplicator = 1.5f;
        public Color furyColor;
        public float furyOptionPeriod = 20;
        public bool useVibrationWhenInFury;
        public int vibrationBlockMinValue = 11;
        public bool furyAvailable = true;
        public ParticleSystem furySpeedUpEffect;

        private static FuryManager instance;

        private bool furyInProgress;
        private float elapsedFuryTime;
        private int furyCount;

        public static FuryManager Instance
        {
            get { return instance; }
        }

        public float StartFuryValue
        {
            get
            {
                // Starts at the GameManager minimum and grows by startFuryValueIncreaseStep per
                // fury started, capped at startFuryValueMax. With a minimum of 25, a step of 5 and
                // a cap of 50, it is 40 after three furies and stays 50 from the fifth on.
                return Mathf.Clamp(GameManager.GetInstance().startFuryValueMin + furyCount * startFuryValueIncreaseStep, GameManager.GetInstance().startFuryValueMin, startFuryValueMax);
            }
        }

        public bool FuryInProgress
        {
            get { return furyInProgress; }
        }

        public bool InstanceFuryAvailable
        {
            get { return furyAvailable; }
            set { furyAvailable = value; }
        }

        /// <summary>
        /// Reads false when there is no instance, but the setter needs an instance to exist.
        /// </summary>
        public static bool FuryAvailable
        {
            get
            {
                if (instance == null)
                {
                    return false;
                }
                else
                {
                    return instance.InstanceFuryAvailable;
                }
            }
            set { instance.InstanceFuryAvailable = value; }
        }

        public void StartFury()
        {
            // Counted first, so StartFuryValue already reflects this activation.
            ++furyCount;

            furyInProgress = true;
            elapsedFuryTime = 0f;

            if (onFuryStart != null)
            {
                onFuryStart();
            }
            
            // Restores the full lifetimes, which Update may have scaled down during the previous
            // fury.
            ResetFuryParticle();

            if (SnakeManager.Instance.GetPlayerSnake().furySnakeParticle && SnakeManager.Instance.GetPlayerSnake().furySnakeParticle)
            {
                SnakeManager.Instance.GetPlayerSnake().furySnakeParticle.SetActive(true);
            }
            
            furySpeedUpEffect.gameObject.SetActive(true);
            furySpeedUpEffect.Play();
        }

        /// <summary>
        /// Main modules of the first three children of the fury particle's first child.
        /// ResetFuryParticle sets them and Update scales them.
        /// </summary>
        private ParticleSystem.MainModule partic0, partic1, partic2;
        /// <summary>
        /// Full start-lifetime ranges. Update multiplies them by the fraction of fury time left.
        /// </summary>
        private const float minC0 = 0.45f, maxC0 = 1.35f;
        private const float minC1 = 0.45f, maxC1 = 0.90f;
        private const float C2 = 0.75f;
        
        public void ResetFuryParticle()
        {
            // Expects furySnakeParticle to have a first child with at least three children, each
            // carrying a ParticleSystem.
            partic0 = SnakeManager.Instance.GetPlayerSnake().furySnakeParticle.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>()
                .main;
            partic1 = SnakeManager.Instance.GetPlayerSnake().furySnakeParticle.transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>()
                .main;
            partic2 = SnakeManager.Instance.GetPlayerSnake().furySnakeParticle.transform.GetChild(0).GetChild(2).GetComponent<ParticleSystem>()
                .main;
            partic0.startLifetime = new ParticleSystem.MinMaxCurve(minC0, maxC0);
            partic1.startLifetime = new ParticleSystem.MinMaxCurve(minC1, maxC1);
            partic2.startLifetime = C2;

            ParticleSystem.MainModule mainModule1 = furySpeedUpEffect.main;
            // Sets the speed-up effect's duration to the fury length.
            mainModule1.duration = furyDuration;
        }

        public void StopFury()
        {
            // The guard raises the event once per fury, although StopFury also runs from Start.
            // The effects below are hidden either way.
            if (furyInProgress)
            {
                furyInProgress = false;
                if (onFuryStop != null)
                {
                    onFuryStop();
                }
            }

            // Uses Unity's object truth test, so a destroyed snake is skipped as well as a missing
            // one.
            if (SnakeManager.Instance.GetPlayerSnake())
            {
                if (SnakeManager.Instance.GetPlayerSnake().furySnakeParticle)
                {
                    SnakeManager.Instance.GetPlayerSnake().furySnakeParticle.SetActive(false);
                }
            }

            furySpeedUpEffect.Stop();
            furySpeedUpEffect.gameObject.SetActive(false);
        }

        protected void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                Destroy(gameObject);
            }
        }

        protected void Start()
        {
            furyCount = 0;
            elapsedFuryTime = 0;
            furyInProgress = false;
            
            // The speed-up effect starts hidden even when no player snake exists yet.
            furySpeedUpEffect.gameObject.SetActive(false);
            if (SnakeManager.Instance.GetPlayerSnake() == null)
            {
                return;
            }
            

            ResetFuryParticle();
            // Runs after caching so the snake's fury particle starts hidden. With furyInProgress
            // false, onFuryStop is not raised.
            StopFury();

        }

        void Update()
        {
            if (GameManager.isGameStart)
            {
                if (furyInProgress)
                {
                    elapsedFuryTime += Time.deltaTime;
                    // process is the fraction of fury time left. With furyDuration 8 and 2 seconds
                    // elapsed it is 0.75, so partic0's lifetimes become 0.3375 to 1.0125.
                    float process = (furyDuration - elapsedFuryTime) / furyDuration;
                    partic0.startLifetime = new ParticleSystem.MinMaxCurve(minC0 * process, maxC0 * process);
                    partic1.startLifetime = new ParticleSystem.MinMaxCurve(minC1 * process, maxC1 * process);
                    partic2.startLifetime = C2 * process;
                    
                
                    // The lifetimes are written before this check, so on the last frame they are
                    // scaled by a fraction at or below zero before fury stops.
                    if (elapsedFuryTime >= furyDuration)
                    {
                        StopFury();
                    }
                }      
            }
        }
    }
}
