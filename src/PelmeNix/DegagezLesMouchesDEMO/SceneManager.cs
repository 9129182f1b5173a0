/*
 * Prepares each level. Once the asset helper and SpriteFactory both report initialized, Start
 * takes the music and background bundles, starts the looping music and sets isInitialized.
 * InitializeScene then sets the background and asks SpriteFactory for a batch of fly clones sized
 * from the level number. It shuffles them and places each at a random on-screen point inside that
 * fly's bounds, with its own z depth. The lock serializes whole InitializeScene calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PelmeNix.Extensions;

namespace PelmeNix.DegagezLesMouchesDEMO
{
    public class SceneManager : Singleton<SceneManager>
    {
        private const string BACKGROUND_NAME_PREFIX = "background_00";
        private const string CANCAN_AUDIO_FILE = "Can-can-song";

        public GameObject background;

        public AudioSource musicAudioSource;

        int currentbackgroundnumber;

        AssetBundle musicBundle;
        AssetBundle backgroundsBundle;

        public bool isInitialized = false;
        private static readonly System.Random _randomizer = new System.Random();
        private static readonly object syncLock = new object();

        protected SceneManager() { }

        private IEnumerator Start()
        {
            // The bundles are fetched only after both singletons report ready; InitializeScene
            // needs Start to have finished because SetBackground reads backgroundsBundle.
            yield return new WaitUntil(() => Singleton<AssetsLoadingHelper>.Instance.isInitialized && Singleton<SpriteFactory>.Instance.isInitialized);

            musicBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.music);
            backgroundsBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.backgrounds);

            InitializeMusic();

            isInitialized = true;
        }

        private void InitializeMusic()
        {
            if (musicAudioSource != null)
            {
                musicAudioSource.volume = 1f;
                musicAudioSource.loop = true;
                musicAudioSource.playOnAwake = true;

                LoadMusic(MusicEnum.CANCAN);

                musicAudioSource.Play();
            }
        }

        private void LoadMusic(MusicEnum music)
        {
            var musicAudioClipName = string.Empty;
            // The clip name is the can-can constant whatever music is passed.
            musicAudioClipName = CANCAN_AUDIO_FILE;

            if (!string.IsNullOrWhiteSpace(musicAudioClipName))
            {
                musicAudioSource.clip = musicBundle.LoadAsset<AudioClip>(musicAudioClipName);
                if (musicAudioSource.clip != null)
                {
                    // LoadAudioData is requested only when the clip is neither loaded nor loading,
                    // so the data is not asked for twice.
                    if (!(musicAudioSource.clip.loadState == AudioDataLoadState.Loaded || musicAudioSource.clip.loadState == AudioDataLoadState.Loading))
                    {
                        musicAudioSource.clip.LoadAudioData();
                    }
                }
            }
        }

        public List<GameObject> InitializeScene(int levelNumber, bool isReloadingSameLevel = false)
        {
            lock (syncLock)
            {
                SetBackground(levelNumber);

                var sprites = new List<GameObject>();

                var isLevelBoss = levelNumber.ToString().EndsWith("6");

                sprites.AddRange(this.InitializeMouches(levelNumber, false));

                sprites.Shuffle();

                this.PlaceSprites(sprites);

                return sprites;
            }
        }

        private void SetBackground(int levelNumber, string pathToMyOwnBackground = null)
        {
            // The number is fixed at 1 and currentbackgroundnumber starts at 0, so the sprite is
            // loaded from the bundle on the first call only; later calls skip the load.
            var backgroundNumber = 1;

            if (currentbackgroundnumber != backgroundNumber)
            {
                currentbackgroundnumber = backgroundNumber;

                var backgroundName = string.Format("{0}{1}", BACKGROUND_NAME_PREFIX, backgroundNumber);
                var spriteToChange = backgroundsBundle.LoadAsset<Sprite>(backgroundName);
                background.GetComponent<SpriteRenderer>().sprite = spriteToChange;
            }
            // fullscreened is reset on every call, even when the sprite did not change.
            background.GetComponent<FullscreenSprite>().fullscreened = false;
        }

        private List<GameObject> InitializeMouches(int levelNumber, bool bossLevel = false, bool placerLesSprites = false)
        {
            var sprites = new List<GameObject>();

            // Outside boss levels 20 is added before the counts, so level 5 becomes 25.
            if (!bossLevel)
            {
                levelNumber += 20;
            }

            // Integer division sets each type's count: for 25 that gives 25, 3, 1 and 1, then 0
            // for the last four types, so type n first appears once the number reaches 8 × (n −
            // 1).
            var nbMouches1 = levelNumber / 1;
            var nbMouches2 = levelNumber / 8;
            var nbMouches3 = levelNumber / 16;
            var nbMouches4 = levelNumber / 24;
            var nbMouches5 = levelNumber / 32;
            var nbMouches6 = levelNumber / 40;
            var nbMouches7 = levelNumber / 48;
            var nbMouches8 = levelNumber / 56;

            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetSprites(MouchesEnum.Mouche_001, nbMouches1));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetSprites(MouchesEnum.Mouche_002, nbMouches2));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetSprites(MouchesEnum.Mouche_003, nbMouches3));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetSprites(MouchesEnum.Mouche_004, nbMouches4));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetSprites(MouchesEnum.Mouche_005, nbMouches5));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetSprites(MouchesEnum.Mouche_006, nbMouches6));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetSprites(MouchesEnum.Mouche_007, nbMouches7));
            sprites.AddRange(Singleton<SpriteFactory>.Instance.GetSprites(MouchesEnum.Mouche_008, nbMouches8));

            if (placerLesSprites)
            {
                PlaceSprites(sprites);
            }

            return sprites;
        }

        private void PlaceSprites(List<GameObject> sprites)
        {
            // Walks from the last sprite to the first; z is i + 1, so with 30 sprites the last
            // gets z 31 and the first gets z 2, and Mouche.Start turns that z into its sound
            // delay.
            for (int i = sprites.Count; i > 0; i--)
            {
                var currentSprite = sprites[i - 1];

                // Random screen pixels become world coordinates and are then clamped to the fly's
                // bounds, keeping the whole sprite below the UI bar; activating it afterwards runs
                // the clone's Awake.
                var randomX = Camera.main.ScreenToWorldPoint(new Vector3(_randomizer.Next(0, Screen.width), 0)).x;
                var randomY = Camera.main.ScreenToWorldPoint(new Vector3(0, _randomizer.Next(0, Screen.height))).y;

                var spritePos = i + 1f;

                float posX = 0f, posY = 0f;

                var currentMouche = currentSprite.GetComponent<ISpriteMoveLimited>();

                posX = Mathf.Clamp(randomX, currentMouche.minX, currentMouche.maxX);
                posY = Mathf.Clamp(randomY, currentMouche.minY, currentMouche.maxY);

                currentSprite.transform.position = new Vector3(posX, posY, spritePos);
                currentSprite.SetActive(true);
            }
        }
    }
}
