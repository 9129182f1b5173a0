/*
 * Drives one fly: each frame it jitters randomly, and while still alive it is held inside screen
 * bounds set by SetScreenBounds. TakeDamage lowers Resistance and plays the touched sound; once
 * Resistance reaches zero it disables the collider, then spins and falls for five seconds before
 * raising canBeDestroyed. Awake finds the two audio sources by clip name, and Start begins the
 * idle buzz after a delay taken from the z depth. Update stops moving the fly as soon as isFalling
 * is set.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace PelmeNix.DegagezLesMouchesDEMO
{
    public class Mouche : MonoBehaviour, ISpriteMoveLimited
    {
        private static readonly System.Random _randomizer = new System.Random();

        public MouchesEnum TypeMouche;

        public int Resistance;

        public int Vitesse;

        private Rigidbody2D rigidbody;

        private Collider2D collider;

        public bool canBeDestroyed = false;

        public bool isFalling = false;

        private const string TOUCHED_AUDIO_FILE = "prout";
        private const string IDLE_AUDIO_FILE = "sf_mouche_01";

        private AudioSource touchedaudioSource;
        private AudioSource idleaudioSource;

        public float minX { get; private set; }
        public float maxX { get; private set; }
        public float minY { get; private set; }
        public float maxY { get; private set; }

        public bool isTouched = false;

        private bool m_ShuttingDown;

        private static readonly object syncObj = new object();

        void OnApplicationQuit()
        {
            m_ShuttingDown = true;
        }

        void OnDestroy()
        {
            m_ShuttingDown = true;
        }

        private void Awake()
        {
            if (m_ShuttingDown)
            {
                return;
            }

            lock (syncObj)
            {
                rigidbody = gameObject.GetComponent<Rigidbody2D>();
                collider = gameObject.GetComponent<Collider2D>();

                // Clips are matched by name, so these constants must equal the clip names
                // SpriteFactory gives the sources; clones from GetSprites stay inactive until
                // placed, so their Awake runs after both sources exist.
                var audioSourcesList = gameObject.GetComponents<AudioSource>();
                touchedaudioSource = audioSourcesList.FirstOrDefault(x => x.clip.name.Equals(TOUCHED_AUDIO_FILE));
                idleaudioSource = audioSourcesList.FirstOrDefault(x => x.clip.name.Equals(IDLE_AUDIO_FILE));
            }
        }

        void Start()
        {
            // z is the placement depth, so a fly at z 26 starts its buzz after 0.52 s and clones
            // do not all start together.
            idleaudioSource.PlayDelayed((gameObject.transform.position.z / 50)); //effet de deconnexion des 'bruis mouche'
        }

        void Update()
        {
            if (m_ShuttingDown)
            {
                return;
            }

            lock (syncObj)
            {
                if (!isFalling)
                {
                    MoveAround();
                }
            }
        }

        void MoveAround()
        {
            // Next(-1, 2) returns -1, 0 or 1, so each axis moves 0.75 × Vitesse units per second
            // one way, the other, or not at all; with Vitesse 11 at 60 fps one step is about 0.14
            // units.
            var moveX = _randomizer.Next(-1, 2) * Time.deltaTime * 0.75f * Vitesse;
            var moveY = _randomizer.Next(-1, 2) * Time.deltaTime * 0.75f * Vitesse;
            var nextMove = new Vector3(transform.position.x + moveX, transform.position.y + moveY, transform.position.z);

            transform.position = nextMove;

            // Only a fly still alive is pulled back inside minX..maxX and minY..maxY; the clamp
            // runs after the move, so such a fly never ends a frame outside.
            if (Resistance > 0)
            {
                if (this.transform.position.x < minX || this.transform.position.x > maxX || this.transform.position.y < minY || this.transform.position.y > maxY)
                {
                    nextMove = new Vector3(Mathf.Clamp(transform.position.x, minX, maxX), Mathf.Clamp(transform.position.y, minY, maxY), transform.position.z);
                    transform.position = nextMove;
                }                
            }
        }

        public void TakeDamage(int damage)
        {
            if (m_ShuttingDown)
            {
                return;
            }
            // Each hit plays the touched sound; the fall starts on the hit that brings Resistance
            // to zero or below, and disabling the collider keeps physics contacts and raycasts off
            // the falling fly.
            Resistance -= damage;
            StartCoroutine("PlayProut");
            if (Resistance <= 0)
            {
                if (collider != null)
                {
                    collider.enabled = false;
                }
                StartCoroutine("AnimateFallingFly");
            }
        }

        public IEnumerator PlayProut()
        {
            if (touchedaudioSource != null)
            {
                touchedaudioSource.Play();
            }
            yield return null;
        }

        public void SetScreenBounds(GameObject uiBarPanel)
        {
            SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                var objectBounds = spriteRenderer.bounds;
                var uiBarRectTransformPanel = uiBarPanel.gameObject.GetComponent<RectTransform>();
                var uiBarRectTransformPanelHeigth = 0f;
                if (uiBarRectTransformPanel != null)
                {
                    uiBarRectTransformPanelHeigth = uiBarRectTransformPanel.rect.height;
                }

                // Half the sprite size is added or subtracted so the whole sprite stays on screen,
                // and the top edge is lowered by the UI bar's rect height, used here as screen
                // pixels.
                minX = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x + objectBounds.size.x / 2; //clampeo le plan X à gauche
                maxX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - objectBounds.size.x / 2; //clampeo le plan X à droite
                minY = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).y + objectBounds.size.y / 2; //clampeo le plan Y en bas
                maxY = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height - uiBarRectTransformPanelHeigth, 0)).y - objectBounds.size.y / 2; //clampeo le plan Y en haut
            }
        }

        IEnumerator AnimateFallingFly()
        {
            isFalling = true;
            canBeDestroyed = false;
            
            if (rigidbody != null)
            {
                rigidbody.WakeUp();

                // A kinematic body still moves under a set velocity, so the fly drops at 20 units
                // per second while the loop below spins it 60 degrees each frame.
                rigidbody.velocity = new Vector3(0f, -20f);
            }
            var fallingStart = DateTime.Now;

            // Timed with DateTime.Now, so the five seconds are wall-clock time and ignore
            // Time.timeScale.
            while (DateTime.Now - fallingStart < TimeSpan.FromSeconds(5))
            {
                transform.Rotate(0f, 0f, 60f, Space.Self);

                yield return new WaitForEndOfFrame();
            }

            canBeDestroyed = true;
        }
    }
}
