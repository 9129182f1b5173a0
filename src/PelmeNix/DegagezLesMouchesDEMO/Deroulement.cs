/*
 * Runs the fly-swatting game loop. Start waits for the localization, asset-loading, sprite-factory
 * and scene singletons, restores the saved mute choice and best score, wires the buttons and loads
 * the tick and alarm clips. Each frame, Update turns a tap into a point raycast through Feu, which
 * starts FrappeMouche to damage the fly and, once it is killed, remove it from Opponents and score
 * it. A round ends when Opponents is empty (won) or the round time has elapsed (lost). The
 * end-of-round button only sets mustNextLevel or mustReload, and Update acts on them in a later
 * frame. The Unity callbacks and most handlers share one static lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

namespace PelmeNix.DegagezLesMouchesDEMO
{
	public class Deroulement : Singleton<Deroulement>
	{
		/// <summary>
		/// Static, so every instance shares it; it serializes Update, FixedUpdate and the button
		/// handlers that read or change round state.
		/// </summary>
		private static readonly object syncLock = new object();

		#region fields

		/// <summary>
		/// Base round length of 20 seconds, copied into dureeDuRoundActuel by ResetLevelValues at
		/// each level start.
		/// </summary>
		private System.TimeSpan dureeDuRound = new System.TimeSpan(0, 0, 20);

		/// <summary>
		/// Length of the round in play: the timer text, the last-five-seconds check and the
		/// end-of-round test all compare against it.
		/// </summary>
		private System.TimeSpan dureeDuRoundActuel = new System.TimeSpan(0, 0, 20);
		/// <summary>
		/// Start time of the round; elapsed time is always computed as now minus this, so resuming
		/// moves it rather than storing remaining time.
		/// </summary>
		private System.DateTime depart;
		/// <summary>
		/// Set only on the first frame a round ends, so the end screen keeps showing fin - depart
		/// however many frames pass.
		/// </summary>
		private System.DateTime fin;
		/// <summary>
		/// Holds elapsed seconds since depart despite its name: Update refreshes it each playing
		/// frame, pause stores it and resume rebuilds depart from it.
		/// </summary>
		private double tempsRestantSecondes;

		/// <summary>
		/// Live flies of the current level as returned by InitializeScene; killed flies are removed
		/// at once, and an empty list ends the round as a win.
		/// </summary>
		private List<GameObject> Opponents;

		private int nbMouches;
		public int killedOpponents;
		private int level;
		public bool niveauTermine;
		private bool gagne;
		private bool mustReload;
		private bool mustNextLevel;
		/// <summary>
		/// Damage per hit, copied into frappeActuelle at level start; FrappeMouche passes
		/// frappeActuelle to TakeDamage.
		/// </summary>
		private int frappe = 1;
		private int frappeActuelle = 1;

		#region UI

		public GameObject MenuPanel;
		public Button uiBtnReprendre;
		public Button uiBtnNouvellePartie;
		public Button uiBtnQuitter;
		public Button uiBtnPause;
		public GameObject background;
		public GameObject uiBarPanel;
		public Text uiTextNiveau;
		public Text uiTextTempsRestant;
		public Text uiTextMouches;

		public Text uiTextNiveau_surligne;
		public Text uiTextTempsRestant_surligne;
		public Text uiTextMouches_surligne;

		public GameObject uiMessagePanel;
		public Text uiTextMessage;
		public Text uiTextMessage_surligne;
		public Button uiBtnNextOrReload;
		public Text uiTextBtnNextOrReload;

		/// <summary>
		/// While true, Update and FixedUpdate skip game logic, and the resume button resumes
		/// instead of starting the next level.
		/// </summary>
		private bool jeuEnPause;

		#endregion UI

		#region audio

		private const string TICTAC_AUDIO_FILE = "sf_tictac";
		private const string DRING_AUDIO_FILE = "reveil-mecanique";
		private AudioSource tictacaudioSource;
		private AudioSource dringaudioSource;
		private AudioClip tictac_clip;
		private AudioClip dring_clip;

		#endregion audio

		#region firing

		/// <summary>
		/// World point of the last recorded tap; Update consumes it when it calls Feu.
		/// </summary>
		private Vector3 cibleDeLaTapote;
		/// <summary>
		/// Set when a tap is recorded and cleared right after Feu, so at most one shot is pending
		/// and a second tap before then is dropped.
		/// </summary>
		private bool mustFire = false;
		/// <summary>
		/// Set when the pointer or first touch is over a UI element, so that tap does not also
		/// fire; Update clears it at the end of every unpaused frame.
		/// </summary>
		private bool isPointerOverButton = false;

		#endregion firing

		#region extraUI

		public Button uiBtnBuyComplete;
		public Button uiBtnInfo;
		public GameObject uiInfoPanel;
		public Button uiBtnCloseInfoPanel;
		public Button uiBtnReadManual;
		public Button uiBtnpelmenix;
		public GameObject uiPelmeNixPanel;

		public Button uiBtnSound;
		public bool isMute;
		/// <summary>
		/// Makes the alarm play once per lost round even though the loss branch runs every frame;
		/// ResetLevelValues clears it.
		/// </summary>
		private bool hasDringPlayed;

		#endregion extraUI

		#region Hardcore

		public Text uiTxtHardcoreBestScore;
		public Text uiTxtHardcoreBestScore_surligne;
		/// <summary>
		/// Points gathered in the current game, reset only by NouvellePartie, so they add up across
		/// won levels.
		/// </summary>
		private int hardcoreScore;
		public int hardcoreBestScore;

		#endregion Hardcore

		#region Tuto

		public GameObject fingerUI;

		#endregion Tuto

		#region PlayGames

		public GameObject uiPlayGamesPanel;
		public Button uiBtnPlayGames;
		public Button uiBtnClosePlayGamesPanel;
		public Button uiBtnEndLevelLeaderboard;

		#endregion PlayGames

		/// <summary>
		/// Set at the end of Start; GooglePlayGamesServicesClient waits on it before touching its
		/// own button.
		/// </summary>
		public bool isInitialized;

		#endregion fields

		#region constructor

		protected Deroulement()
		{
		}

		#endregion constructor

		#region PlayGames event handling

		public void ShowPlayGamesPanel()
		{
			// Same guard as the other menu handlers: nothing opens while the info or play-games
			// overlay is showing.
			if (uiInfoPanel.gameObject.activeSelf || uiPlayGamesPanel.gameObject.activeSelf)
			{
				return;
			}

			uiPlayGamesPanel.gameObject.SetActive(true);
		}

		private void ClosePlayGamesPanel()
		{
			uiPlayGamesPanel.gameObject.SetActive(false);
		}

		#endregion PlayGames event handling

		#region UI event handling (to manage)

		private void uiBtnQuitter_onClick()
		{
			if (uiInfoPanel.gameObject.activeSelf || uiPlayGamesPanel.gameObject.activeSelf)
			{
				return;
			}

			Quitter();
		}

		private void Quitter()
		{
			Application.Quit();
		}

		/// <summary>
		/// Pauses the round: shows the menu, deactivates every fly so none can be hit, pauses the
		/// tick so resume can continue it, and stops the alarm.
		/// </summary>
		private void uiBtnPause_onClick()
		{
			lock (syncLock)
			{

				jeuEnPause = true;

				Singleton<UiManager>.Instance.AfficherMenu();

				// Elapsed seconds at the moment of pause; uiBtnReprendre_onClick rebuilds depart
				// from this value.
				tempsRestantSecondes = (System.DateTime.Now - depart).TotalSeconds;
				if (Opponents != null && Opponents.Count > 0)
				{
					Opponents.ForEach(mouche =>
					{
						mouche.gameObject.SetActive(false);
					});
				}

				if (tictacaudioSource.isPlaying)
				{
					tictacaudioSource.Pause();
				}
				if (dringaudioSource.isPlaying)
				{
					dringaudioSource.Stop();
				}
			}
		}

		/// <summary>
		/// Applies the field's default, which is unmuted; Start applies it again once
		/// RestoreAvancement has read the saved choice.
		/// </summary>
		private void Awake()
		{
			ApplySoundChoice();
		}

		// Use this for initialization
		private IEnumerator Start()
		{
			// The checks below read localized text, asset bundles and the scene, so nothing runs
			// until all four singletons report ready.
			yield return new WaitUntil(() =>
				Singleton<LocalizationManager>.Instance.GetIsReady() &&
				Singleton<AssetsLoadingHelper>.Instance.isInitialized &&
				Singleton<SpriteFactory>.Instance.isInitialized &&
				Singleton<SceneManager>.Instance.isInitialized);

			RestoreAvancement();
			ApplySoundChoice();

			Singleton<UiManager>.Instance.SetCorrectSoundIcon();

			// Hidden until a game exists; NouvellePartie shows it.
			uiBtnReprendre.gameObject.SetActive(false);

			uiTxtHardcoreBestScore.text = $"{Singleton<LocalizationManager>.Instance.GetLocalizedValue("LBL_BEST")} {hardcoreBestScore}";
			uiTxtHardcoreBestScore_surligne.text = uiTxtHardcoreBestScore.text;

			uiBtnReprendre.onClick.AddListener(uiBtnReprendre_onClick);
			uiBtnNouvellePartie.onClick.AddListener(uiBtnNouvellePartie_onClick);
			uiBtnQuitter.onClick.AddListener(uiBtnQuitter_onClick);

			uiTextNiveau.text = string.Empty;
			uiTextTempsRestant.text = string.Empty;
			uiTextMouches.text = string.Empty;
			uiTextNiveau_surligne.text = uiTextNiveau.text;
			uiTextTempsRestant_surligne.text = uiTextTempsRestant.text;
			uiTextMouches_surligne.text = uiTextMouches.text;

			var message_image = uiMessagePanel.gameObject.GetComponent<Image>();
			if (message_image != null)
			{
				message_image.color = Color.white;
			}

			uiBtnNextOrReload.onClick.AddListener(uiBtnNextOrReload_onClick);
			uiBtnEndLevelLeaderboard.onClick.AddListener(uiBtnEndLevelLeaderboard_onClick);

			uiBtnPause.onClick.AddListener(uiBtnPause_onClick);

			uiBtnBuyComplete.onClick.AddListener(uiBtnBuyComplete_onClick);
			uiBtnInfo.onClick.AddListener(uiBtnInfo_onClick);
			uiBtnCloseInfoPanel.onClick.AddListener(uiBtnCloseInfoPanel_onClick);
			uiBtnReadManual.onClick.AddListener(uiBtnReadManual_onClick);
			uiBtnpelmenix.onClick.AddListener(uiBtnpelmenix_onClick);
			uiBtnSound.onClick.AddListener(uiBtnSound_onClick);
			uiBtnPlayGames.onClick.AddListener(ShowPlayGamesPanel);
			uiBtnClosePlayGamesPanel.onClick.AddListener(ClosePlayGamesPanel);

			AssetBundle soundsBundle = Singleton<AssetsLoadingHelper>.Instance.GetLoadedAssetBundle(AssetsBundlesEnum.sounds);
			// The tick source loops during the last five seconds; clip data is loaded only if it
			// is neither loading nor loaded already.
			tictacaudioSource = gameObject.AddComponent<AudioSource>();
			// initialisation de la configuration double de la source audio.
			if (tictacaudioSource != null)
			{
				tictacaudioSource.volume = 1.0f;

				tictac_clip = soundsBundle.LoadAsset<AudioClip>(TICTAC_AUDIO_FILE);

				if (tictac_clip != null)
				{
					if (!object.Equals(tictac_clip.loadState, AudioDataLoadState.Loading)
						&& !object.Equals(tictac_clip.loadState, AudioDataLoadState.Loaded))
					{
						tictac_clip.LoadAudioData();
					}
					tictacaudioSource.clip = tictac_clip;
					tictacaudioSource.loop = true;
					tictacaudioSource.playOnAwake = false;
				}
			}

			// The alarm source plays once (no loop) when a round is lost.
			dringaudioSource = gameObject.AddComponent<AudioSource>();
			if (dringaudioSource != null)
			{
				dringaudioSource.volume = 1.0f;
				dring_clip = soundsBundle.LoadAsset<AudioClip>(DRING_AUDIO_FILE);
				if (dring_clip != null)
				{
					if (!object.Equals(dring_clip.loadState, AudioDataLoadState.Loading)
						&& !object.Equals(dring_clip.loadState, AudioDataLoadState.Loaded))
					{
						dring_clip.LoadAudioData();
					}
					// au réveil tout retentit !
					dringaudioSource.clip = dring_clip;
					dringaudioSource.loop = false;
					dringaudioSource.playOnAwake = false;
				}
			}
			uiPelmeNixPanel.gameObject.SetActive(false);

			// The game starts from the menu; FixedUpdate and Update skip play while MenuPanel is
			// active.
			Singleton<UiManager>.Instance.AfficherMenu();

			if (Application.targetFrameRate != 60)
			{
				Application.targetFrameRate = 60;
			}

			isInitialized = true;
		}

		private void uiBtnEndLevelLeaderboard_onClick()
		{
		}

		#region UI2

		/// <summary>
		/// Puts fingerUI on the resume button; NouvellePartie calls this once that button becomes
		/// visible.
		/// </summary>
		private void MoveMouchesMenuOverBtnReprendre()
		{
			fingerUI.transform.position = uiBtnReprendre.transform.position;
		}

		#endregion UI2

		private void uiBtnSound_onClick()
		{
			if (uiInfoPanel.gameObject.activeSelf || uiPlayGamesPanel.gameObject.activeSelf)
			{
				return;
			}

			// Toggles the choice, applies it, updates the icon and saves it under "isMute" so
			// RestoreAvancement finds it next session.
			isMute = !isMute;
			ApplySoundChoice();
			Singleton<UiManager>.Instance.SetCorrectSoundIcon();

			// cache le son choisi pour la prochaine session
			PlayerPrefs.SetInt("isMute", (isMute ? 1 : 0));
			PlayerPrefs.Save();
		}

		private void ApplySoundChoice()
		{
			// AudioListener.volume is global, so muting silences the tick, the alarm and every
			// other source.
			AudioListener.volume = isMute ? 0 : 1;
		}

		private void uiBtnpelmenix_onClick()
		{
			if (uiInfoPanel.gameObject.activeSelf || uiPlayGamesPanel.gameObject.activeSelf)
			{
				return;
			}

			Application.OpenURL(@"http://www.games-studio.example/");
		}

		private void uiBtnBuyComplete_onClick()
		{
			if (uiInfoPanel.gameObject.activeSelf || uiPlayGamesPanel.gameObject.activeSelf)
			{
				return;
			}

			Application.OpenURL(@"https://play.google.com/store/apps/details?id=YOUR_APP_ID");
		}

		private void uiBtnReadManual_onClick()
		{
			if (uiInfoPanel.gameObject.activeSelf || uiPlayGamesPanel.gameObject.activeSelf)
			{
				return;
			}

			Application.OpenURL(@"http://www.games-studio.example/games/flies-fly-away/manual");
		}

		private void uiBtnCloseInfoPanel_onClick()
		{
			uiInfoPanel.gameObject.SetActive(false);
		}

		private void uiBtnInfo_onClick()
		{
			if (uiInfoPanel.gameObject.activeSelf || uiPlayGamesPanel.gameObject.activeSelf)
			{
				return;
			}

			// The guard above returns whenever this panel is open, so this line only ever opens
			// it.
			uiInfoPanel.gameObject.SetActive(!uiInfoPanel.gameObject.activeSelf);
		}

		private void uiBtnNouvellePartie_onClick()
		{
			lock (syncLock)
			{
				if (uiInfoPanel.gameObject.activeSelf || uiPlayGamesPanel.gameObject.activeSelf)
				{
					return;
				}

				NouvellePartie();

				Singleton<UiManager>.Instance.CacherMenu();
			}
		}

		/// <summary>
		/// Level is set to 0 so that NextLevel raises it to 1; the score restarts but the saved
		/// best is kept.
		/// </summary>
		private void NouvellePartie()
		{
			level = 0;
			hardcoreScore = 0;
			NextLevel();

			uiBtnReprendre.gameObject.SetActive(true);

			// place les mouches du menu sur le bouton reprendre
			MoveMouchesMenuOverBtnReprendre();
		}

		/// <summary>
		/// Resumes a paused round, or starts the next level when the game is not paused; in both
		/// cases the menu is then hidden.
		/// </summary>
		private void uiBtnReprendre_onClick()
		{
			lock (syncLock)
			{
				if (uiInfoPanel.gameObject.activeSelf || uiPlayGamesPanel.gameObject.activeSelf)
				{
					return;
				}

				if (jeuEnPause)
				{
					if (!niveauTermine)
					{
						// Example: paused at 12 s elapsed, depart becomes now minus 12 s so the
						// timer reads 12 again; 20 - 12 = 8 > 5, so the tick stays paused.
						depart = System.DateTime.Now - System.TimeSpan.FromSeconds(tempsRestantSecondes);
						if ((dureeDuRoundActuel.TotalSeconds - tempsRestantSecondes) <= 5.0)
						{
							tictacaudioSource.UnPause();
						}
					}

					if (Opponents != null && Opponents.Count > 0)
					{
						Opponents.ForEach(mouche =>
						{
							mouche.gameObject.SetActive(true);
						});
					}

					jeuEnPause = false;
				}
				else
				{
					NextLevel();
				}

				Singleton<UiManager>.Instance.CacherMenu();
			}
		}

		/// <summary>
		/// Records taps at the physics rate with the same rules as Update, but only stores the
		/// target and sets mustFire; the shot itself is fired in Update.
		/// </summary>
		private void FixedUpdate()
		{
			lock (syncLock)
			{

				if (MenuPanel.gameObject.activeSelf || jeuEnPause)
				{
					return;
				}

				// gestion du cas où doigt ou clic sur bouton
				if (EventSystem.current != null)
				{
					// A flag set here stays set until the end of the next unpaused Update, which
					// resets it.
					if (EventSystem.current.IsPointerOverGameObject(-1) ||
						(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)))
					{
						isPointerOverButton = true;
					}
				}

				if (!niveauTermine)
				{
					// gestion du clic de souris
					if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
					{
						if (!isPointerOverButton && !mustFire)
						{
							cibleDeLaTapote = Camera.main.ScreenToWorldPoint(Input.mousePosition);
							mustFire = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Each frame: Escape handling, the menu/pause guard, pointer-over-UI detection, the
		/// end-of-round test, then either the end-screen branch or the playing branch, then the HUD
		/// refresh.
		/// </summary>
		private void Update()
		{
			lock (syncLock)
			{
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					// gère la touche escape:
					//  si le panel d'infos est affiché, on le ferme
					//  Sinon, si le jeu est en pause, on revient au jeu
					//  Sinon, on quitte l'application
					if (uiInfoPanel.gameObject.activeSelf)
					{
						uiInfoPanel.gameObject.SetActive(false);
					}
					else if (jeuEnPause)
					{
						uiBtnReprendre_onClick();
					}
					else
					{
						Quitter();
					}
				}
				if (MenuPanel.gameObject.activeSelf || jeuEnPause)
				{
					return;
				}

				// gestion du cas où doigt ou clic sur bouton
				if (EventSystem.current != null)
				{
					if (EventSystem.current.IsPointerOverGameObject(-1) ||
						(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)))
					{
						isPointerOverButton = true;
					}
				}

				// The round ends when all flies are gone or the elapsed time reaches the round
				// length; a cleared list wins even if time runs out in the same frame.
				if ((Opponents != null && Opponents.Count == 0) || System.DateTime.Now - depart >= dureeDuRoundActuel)
				{
					if (!niveauTermine)
					{
						fin = System.DateTime.Now;
						if (Opponents.Count == 0)
						{
							gagne = true;
						}
					}
					niveauTermine = true;
				}
				if (niveauTermine)
				{
					if (tictacaudioSource != null && tictacaudioSource.isPlaying)
					{
						tictacaudioSource.Stop();
					}

					// le temps du round est subi
					var diff = fin - depart;

					// Shows the time taken, e.g. last fly killed at 14.3 s gives "14 / 20" with
					// the localized seconds label.
					uiTextTempsRestant.text = string.Format("{0:00} / {1:00} {2}", diff.TotalSeconds, dureeDuRoundActuel.TotalSeconds, Singleton<LocalizationManager>.Instance.GetLocalizedValue("LBL_SECONDS"));
					uiTextTempsRestant_surligne.text = uiTextTempsRestant.text;

					// MAJ Hardcore best
					if (hardcoreScore > hardcoreBestScore)
					{
						hardcoreBestScore = hardcoreScore;
						PlayerPrefs.SetInt("hardcoreBestScore", hardcoreBestScore);

						PlayerPrefs.Save();
					}

					if (gagne)
					{
						// The panel check makes the message appear once per round;
						// ResetLevelValues hides it again.
						if (!uiMessagePanel.gameObject.activeSelf)
						{
							Singleton<UiManager>.Instance.SetCorrectBtnNextOrReloadIcon(true);
							var message_text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("MSG_WIN");
							var button_text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("BTN_NEXT");
							Singleton<UiManager>.Instance.AfficherMessageGlissantEtBoutonRetarde(Color.green, message_text, button_text, true, 1.0f);
						}
					}
					else
					{
						if (!uiMessagePanel.gameObject.activeSelf)
						{
							Singleton<UiManager>.Instance.SetCorrectBtnNextOrReloadIcon(false);
							var message_text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("MSG_LOSE");
							var button_text = Singleton<LocalizationManager>.Instance.GetLocalizedValue("BTN_RETRY");
							Singleton<UiManager>.Instance.AfficherMessageGlissantEtBoutonRetarde(Color.red, message_text, button_text, true, 1.0f);
						}

						if (dringaudioSource != null && !dringaudioSource.isPlaying
							&& !hasDringPlayed)
						{
							dringaudioSource.Play();
							hasDringPlayed = true;
						}
					}

					// Both flags come from uiBtnNextOrReload_onClick and are handled here so the
					// level changes inside the locked frame loop; a loss restarts at level 1 with
					// score 0.
					if (mustReload)
					{
						NouvellePartie();
						mustReload = false;
					}
					if (mustNextLevel)
					{
						NextLevel();
						mustNextLevel = false;
					}
				}
				else
				{
					// gestion du clic de souris
					if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
					{
						if (!isPointerOverButton && !mustFire)
						{
							cibleDeLaTapote = Camera.main.ScreenToWorldPoint(Input.mousePosition);
							mustFire = true;
						}
					}

					if (mustFire)
					{
						// The shot uses the stored target; clearing mustFire allows the next tap
						// to be recorded.
						Feu(cibleDeLaTapote);
						mustFire = false;
					}

					// le temps du round est subi
					tempsRestantSecondes = (System.DateTime.Now - depart).TotalSeconds;

					uiTextTempsRestant.text = string.Format("{0:00} / {1:00} {2}", tempsRestantSecondes, dureeDuRoundActuel.TotalSeconds, Singleton<LocalizationManager>.Instance.GetLocalizedValue("LBL_SECONDS"));
					uiTextTempsRestant_surligne.text = uiTextTempsRestant.text;
					// Last five seconds, e.g. 15.2 s elapsed leaves 4.8 s: text turns red and the
					// tick starts; earlier it is black and the tick is stopped.
					if ((dureeDuRoundActuel.TotalSeconds - tempsRestantSecondes) <= 5.0)
					{
						uiTextTempsRestant.color = Color.red;
						if (tictacaudioSource != null && !tictacaudioSource.isPlaying)
						{
							tictacaudioSource.Play();
						}
					}
					else
					{
						uiTextTempsRestant.color = Color.black;
						if (tictacaudioSource != null && tictacaudioSource.isPlaying)
						{
							tictacaudioSource.Stop();
						}
					}
				}

				// le niveau est géré
				uiTextNiveau.text = $"{Singleton<LocalizationManager>.Instance.GetLocalizedValue("LBL_LEVEL")} {level}";
				uiTextNiveau_surligne.text = uiTextNiveau.text;
				uiTextMouches.text = string.Format("{0} {1}", "Score", hardcoreScore);
				uiTextMouches_surligne.text = uiTextMouches.text;
				uiTxtHardcoreBestScore.text = $"{Singleton<LocalizationManager>.Instance.GetLocalizedValue("LBL_BEST")} {hardcoreBestScore}";
				uiTxtHardcoreBestScore_surligne.text = uiTxtHardcoreBestScore.text;

				// Cleared so the next frame checks the pointer against the UI again.
				isPointerOverButton = false;
			}
		}

		/// <summary>
		/// Acts only once the round has ended, and only by setting a flag that Update handles.
		/// </summary>
		private void uiBtnNextOrReload_onClick()
		{
			lock (syncLock)
			{
				if (niveauTermine)
				{
					if (gagne)
					{
						mustNextLevel = true;
					}
					else
					{
						mustReload = true;
					}
				}
			}
		}

		#endregion

		#region public methods (must manage)

		/// <summary>
		/// Raises the level, destroys the old flies, asks SceneManager for the new level's flies
		/// and restarts the round state; Opponents must be set before ResetLevelValues counts it.
		/// </summary>
		private void NextLevel()
		{
			level++;

			// Libère la mémoire automatiquement:
			// LiberateOpponents
			LiberateOpponents();

			// Initialise le niveau
			Opponents = Singleton<SceneManager>.Instance.InitializeScene(level, false);

			ResetLevelValues();
		}

		/// <summary>
		/// Rebuilds the current level without changing the level number, then restarts the round
		/// state.
		/// </summary>
		private void ReloadLevel(bool forceCompleteInit = false)
		{
			// Libère la mémoire automatiquement:
			// LiberateOpponents
			LiberateOpponents();

			// Initialise le niveau sans allocations si le nombre de trucs à créer est le même
			Opponents = Singleton<SceneManager>.Instance.InitializeScene(level, !forceCompleteInit);

			ResetLevelValues();
		}

		/// <summary>
		/// Restarts the clock from now, clears the win and end flags, hides the end message and
		/// stops the alarm; it reads Opponents.Count, so Opponents must already be assigned.
		/// </summary>
		private void ResetLevelValues()
		{
			jeuEnPause = false;
			killedOpponents = 0;

			nbMouches = Opponents.Count;

			gagne = false;

			depart = System.DateTime.Now;

			// Adding TimeSpan.Zero gives the same value, so each round lasts dureeDuRound.
			dureeDuRoundActuel = dureeDuRound + System.TimeSpan.Zero;
			frappeActuelle = frappe;

			niveauTermine = false;

			Singleton<UiManager>.Instance.CacherMessageEtBouton();

			// audio
			if (dringaudioSource != null && dringaudioSource.isPlaying)
			{
				dringaudioSource.Stop();
			}
			hasDringPlayed = false;
		}

		/// <summary>
		/// Stops pending FrappeMouche coroutines before destroying the flies they may be waiting
		/// on.
		/// </summary>
		private void OnApplicationQuit()
		{
			lock (syncLock)
			{
				StopAllCoroutines();
				LiberateOpponents();
			}
		}

		private void OnDisable()
		{
			lock (syncLock)
			{
				StopAllCoroutines();
				LiberateOpponents();
			}
		}

		#region firing

		/// <summary>
		/// Deals frappeActuelle damage; a killed fly leaves Opponents at once so the win test sees
		/// it this frame, scores TypeMouche + 1 (enum value 2 gives 3 points), and is destroyed
		/// only once canBeDestroyed is true.
		/// </summary>
		private IEnumerator FrappeMouche(Mouche mouche)
		{
			if (mouche != null)
			{
				mouche.TakeDamage(frappeActuelle);
				if (mouche.Resistance <= 0)
				{
					if (Opponents != null)
					{
						Opponents.Remove(mouche.gameObject);
					}
					killedOpponents++;

					hardcoreScore += (int)mouche.TypeMouche + 1;

					// wait for the mouche death to complete (before removing...)
					yield return new WaitUntil(() =>
						mouche.canBeDestroyed);

					Destroy(mouche.gameObject);
				}
			}
		}

		private void Feu(Vector3 cibleDeLaTapote)
		{
			// A zero direction makes the raycast a point test at the tap position; only a collider
			// whose object has a Mouche component counts as a hit.
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(cibleDeLaTapote.x, cibleDeLaTapote.y), Vector2.zero);

			if (hit.collider != null)
			{
				Mouche mouche = hit.collider.gameObject.GetComponent<Mouche>();
				// handle found mosquito collider.
				if (mouche != null)
				{
					// use start coroutine so as to check for null before doing anything
					StartCoroutine("FrappeMouche", mouche);
				}
			}
		}

		#endregion firing

		#region PrefsStuff

		/// <summary>
		/// With nothing saved, sound is on and the best score is 0.
		/// </summary>
		private void RestoreAvancement()
		{
			isMute = PlayerPrefs.GetInt("isMute", 0) == 1;

			hardcoreBestScore = PlayerPrefs.GetInt("hardcoreBestScore", 0);
		}

		#endregion PrefsStuff

		/// <summary>
		/// With no index, destroys every non-null fly and empties the list; with an index below
		/// Count, removes that entry and destroys it.
		/// </summary>
		private void LiberateOpponents(int? index = null)
		{
			if (Opponents != null)
			{
				if (!index.HasValue)
				{
					for (var i = 0; i < Opponents.Count; i++)
					{
						if (Opponents[i] != null)
						{
							Destroy(Opponents[i].gameObject);
						}
					}

					Opponents.Clear();
				}
				else
				{
					if (Opponents.Count > index.Value && Opponents[index.Value] != null)
					{
						GameObject mouche = Opponents[index.Value];

						Opponents.RemoveAt(index.Value);

						if (mouche != null)
						{
							Destroy(mouche.gameObject);
						}
					}
				}
			}
		}

		#endregion public methods
	}
}
