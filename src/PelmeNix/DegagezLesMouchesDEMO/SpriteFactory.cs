/*
 * Builds one hidden prototype GameObject per fly type from the sprites and sounds asset bundles
 * and clones it on request. Start waits for the loading screen and then the asset helper.
 * Initialize then loads each texture, builds its prototype, reports one progress step to the
 * loading screen and finally sets isInitialized. GetSprites clones a prototype as many times as
 * asked and gives each clone its screen bounds, so it depends on Initialize having run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PelmeNix.DegagezLesMouchesDEMO
{
    public class SpriteFactory : Singleton<SpriteFactory>
    {
        private const string MOUCHE_IDLE_AUDIO_FILE = "sf_mouche_01";
        private const string MOUCHE_TOUCHED_AUDIO_FILE = "prout";
        /// <summary>
        /// Both dictionaries are keyed by fly type and filled once in Initialize; a second
        /// Initialize would throw on Add for an existing key.
        /// </summary>
        Dictionary<MouchesEnum, Texture2D> dicoSpritesTextures = new Dictionary<MouchesEnum, Texture2D>();
        Dictionary<MouchesEnum, GameObject> dicoSpritesObjects = new Dictionary<MouchesEnum, GameObject>();
        /// <summary>
        /// Passed to each clone's SetScreenBounds so that the panel's height stays free at the top
        /// of the screen.
        /// </summary>
        public GameObject uiBarPanel;

        AssetBundle spritesBundle;
        AssetBundle soundsBundle;

		public bool isInitialized = false;
        protected SpriteFactory() { }

        private IEnumerator Start()
        {
            yield return new WaitUntil(() => Singleton<LoadingScreen>.Instance.isInitialized);
            yield return new WaitUntil(() => Singleton<AssetsLoadingHelper>.Instance.isInitialized);

            Initialize();
        }

        internal int GetInitialLoadingEventsNumber()
        {
            // Counts the MouchesEnum values; Initialize makes one ProgressOnLoad(1) call per type
            // it builds, eight in all, so the two agree while the enum has eight values.
            return Enum.GetValues(typeof(MouchesEnum)).Length;
        }

        void Initialize()
        {
            spritesBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.sprites);
            soundsBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.sounds);

			// Each texture is loaded using the enum name as the asset name, so the bundle's assets
			// must be named after the enum values.
			dicoSpritesTextures.Add(MouchesEnum.Mouche_001, spritesBundle.LoadAsset<Texture2D>(MouchesEnum.Mouche_001.ToString()));
			dicoSpritesObjects.Add(MouchesEnum.Mouche_001, GenerateSprite(MouchesEnum.Mouche_001, dicoSpritesTextures[MouchesEnum.Mouche_001]));
			Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

			dicoSpritesTextures.Add(MouchesEnum.Mouche_002, spritesBundle.LoadAsset<Texture2D>(MouchesEnum.Mouche_002.ToString()));
			dicoSpritesObjects.Add(MouchesEnum.Mouche_002, GenerateSprite(MouchesEnum.Mouche_002, dicoSpritesTextures[MouchesEnum.Mouche_002]));
			Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

			dicoSpritesTextures.Add(MouchesEnum.Mouche_003, spritesBundle.LoadAsset<Texture2D>(MouchesEnum.Mouche_003.ToString()));
			dicoSpritesObjects.Add(MouchesEnum.Mouche_003, GenerateSprite(MouchesEnum.Mouche_003, dicoSpritesTextures[MouchesEnum.Mouche_003]));
			Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

			dicoSpritesTextures.Add(MouchesEnum.Mouche_004, spritesBundle.LoadAsset<Texture2D>(MouchesEnum.Mouche_004.ToString()));
			dicoSpritesObjects.Add(MouchesEnum.Mouche_004, GenerateSprite(MouchesEnum.Mouche_004, dicoSpritesTextures[MouchesEnum.Mouche_004]));
			Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

			dicoSpritesTextures.Add(MouchesEnum.Mouche_005, spritesBundle.LoadAsset<Texture2D>(MouchesEnum.Mouche_005.ToString()));
			dicoSpritesObjects.Add(MouchesEnum.Mouche_005, GenerateSprite(MouchesEnum.Mouche_005, dicoSpritesTextures[MouchesEnum.Mouche_005]));
			Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

			dicoSpritesTextures.Add(MouchesEnum.Mouche_006, spritesBundle.LoadAsset<Texture2D>(MouchesEnum.Mouche_006.ToString()));
			dicoSpritesObjects.Add(MouchesEnum.Mouche_006, GenerateSprite(MouchesEnum.Mouche_006, dicoSpritesTextures[MouchesEnum.Mouche_006]));
			Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

			dicoSpritesTextures.Add(MouchesEnum.Mouche_007, spritesBundle.LoadAsset<Texture2D>(MouchesEnum.Mouche_007.ToString()));
			dicoSpritesObjects.Add(MouchesEnum.Mouche_007, GenerateSprite(MouchesEnum.Mouche_007, dicoSpritesTextures[MouchesEnum.Mouche_007]));
			Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

			dicoSpritesTextures.Add(MouchesEnum.Mouche_008, spritesBundle.LoadAsset<Texture2D>(MouchesEnum.Mouche_008.ToString()));
			dicoSpritesObjects.Add(MouchesEnum.Mouche_008, GenerateSprite(MouchesEnum.Mouche_008, dicoSpritesTextures[MouchesEnum.Mouche_008]));
			Singleton<LoadingScreen>.Instance.ProgressOnLoad(1);

            isInitialized = true;
        }

        private GameObject GenerateSprite(MouchesEnum moucheType, Texture2D texture, bool active = false)
        {
            var go = new GameObject(moucheType.ToString());
            if (go != null)
            {
                SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
                // The sprite covers the whole texture with its pivot at the centre, which matches
                // SetScreenBounds taking half the bounds size from each edge of the screen.
                Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                if (spriteRenderer != null && sprite != null)
				{
					spriteRenderer.sprite = sprite;
				}

				var rigidbody = go.AddComponent<Rigidbody2D>();
                if (rigidbody != null)
				{
					// Kinematic, without gravity and asleep, so the fly is moved through its
					// transform until the fall sets a velocity.
					rigidbody.isKinematic = true;
					rigidbody.gravityScale = 0f;
					rigidbody.Sleep();
				}

                var collider = go.AddComponent<CircleCollider2D>();
                if (collider != null)
                {
                    collider.isTrigger = false;
                }

                var isMouchBoss = moucheType.ToString().Contains("_Boss_");

                // Added before the audio sources, so the prototype's own Awake finds none; only
                // clones get their audio looked up.
                var mouche = go.AddComponent<Mouche>();
                if (mouche != null)
				{
                    mouche.TypeMouche = moucheType;
                    // Speed and resistance grow with the enum's numeric value: a value of 2 gives
                    // Vitesse 11 and Resistance 3.
                    mouche.Vitesse = ((int)moucheType * 5) + 1;
                    mouche.Resistance = ((int)moucheType) + 1;
                }

                var audioSourceIdle = go.AddComponent<AudioSource>();
                if (audioSourceIdle != null)
                {
                    audioSourceIdle.playOnAwake = true;
                    audioSourceIdle.volume = 0.2f;
                    // Pitch scales with the same value, from the default 1 up to 1.2 for value 2,
                    // so each type sounds a little higher.
                    audioSourceIdle.pitch *= 1f + ((int)moucheType / 10f);

                    // The clip names must match the ones Mouche.Awake searches for, or its lookup
                    // finds nothing.
                    var clipIdle = soundsBundle.LoadAsset<AudioClip>(MOUCHE_IDLE_AUDIO_FILE);
                    if (clipIdle != null)
                    {
                        if (!(clipIdle.loadState == AudioDataLoadState.Loaded || clipIdle.loadState == AudioDataLoadState.Loading))
                        {
                            clipIdle.LoadAudioData();
                        }
                        audioSourceIdle.clip = clipIdle;
                        audioSourceIdle.loop = true;
                        audioSourceIdle.Play();
                    }
                }
                
				var audioSourceTouched = go.AddComponent<AudioSource>();
				if (audioSourceTouched != null)
				{
					audioSourceTouched.playOnAwake = false;
					audioSourceTouched.volume = 1f;
					audioSourceTouched.pitch *= 1f + ((int)moucheType / 10f);

                    var clipTouched = soundsBundle.LoadAsset<AudioClip>(MOUCHE_TOUCHED_AUDIO_FILE);
					if (clipTouched != null)
					{
						if (!(clipTouched.loadState == AudioDataLoadState.Loaded || clipTouched.loadState == AudioDataLoadState.Loading))
						{
							clipTouched.LoadAudioData();
						}
						audioSourceTouched.clip = clipTouched;
						audioSourceTouched.loop = false;
					}
				}

                // Prototypes default to inactive and survive scene loads, so copies made by
                // Instantiate stay inactive until PlaceSprites activates them.
                go.SetActive(active);
                DontDestroyOnLoad(go);
            }
            return go;
        }

        public List<GameObject> GetSprites(MouchesEnum moucheType, int nbSprites)
        {
            var spritesGO = new List<GameObject>(nbSprites);

            for (int i = 0; i < nbSprites; i++)
            {
                // Throws for a type not yet in dicoSpritesObjects, so callers wait for
                // isInitialized first.
                GameObject sprite = UnityEngine.Object.Instantiate<GameObject>(dicoSpritesObjects[moucheType]);
                // Names look like Mouche_002_001_ followed by a new GUID, so every clone gets a
                // distinct name.
                sprite.name = $"{moucheType.ToString()}_{i + 1:000}_{Guid.NewGuid().ToString()}";

                Mouche mouche = sprite.GetComponent<Mouche>();
                if (mouche != null)
                {
                    mouche.SetScreenBounds(uiBarPanel);
                }

                spritesGO.Add(sprite);
            }
            return spritesGO;
        }
    }
}
