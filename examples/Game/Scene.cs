// The host's part of the start: the scene that Unity would load, built in code on the stand-in.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PelmeNix.DegagezLesMouchesDEMO.Game
{
	/// <summary>
	/// Builds the game's objects under one inactive root, wires the fields that the scripts read as
	/// Unity's inspector would, then activates the root, so that every Awake sees its fields set.
	/// UI objects are placed in screen pixels on a 1280 x 720 screen.
	/// </summary>
	public static class Scene
	{
		public static void Build()
		{
			var root = new GameObject("Scene");
			root.SetActive(false);
			var scene = root.transform;

			var camera = Add<Camera>("Main Camera", scene);
			camera.gameObject.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 0, -10);
			Add<EventSystem>("EventSystem", scene);
			var background = Add<SpriteRenderer>("Background", scene).gameObject;
			background.AddComponent<FullscreenSprite>();
			var music = Add<AudioSource>("Music", scene);

			var loadingScreen = Add<LoadingScreen>("LoadingScreen", scene);
			// Screen pixels on the 1280 x 720 screen: x 640, y 40 is bottom centre.
			loadingScreen.loadingSlider = Add<Slider>("LoadingSlider", loadingScreen.transform, 640, 40);

			// The menu buttons are stacked 60 pixels apart from y 560 down to 260, with quit lower
			// at 160, info at the bottom left and sound at the bottom right.
			var menu = Add<Image>("uiMenuPanel", scene, 640, 360).transform;
			// With a key, a child named "Label" carries a LocalizedText for it; the buttons made
			// with no key (sound, pause, next-or-reload, leaderboard) get no label child.
			var nouvellePartie = Button("uiBtnNouvellePartie", menu, 640, 560, "BTN_NEW_GAME");
			var reprendre = Button("uiBtnReprendre", menu, 640, 500, "BTN_RESUME");
			var readManual = Button("uiBtnReadManual", menu, 640, 440, "BTN_MANUAL");
			var buyComplete = Button("uiBtnBuyComplete", menu, 640, 380, "BTN_BUY");
			var pelmenix = Button("uiBtnpelmenix", menu, 640, 320, "BTN_STUDIO");
			var playGames = Button("uiBtnPlayGames", menu, 640, 260, "BTN_PLAY_GAMES");
			var quitter = Button("uiBtnQuitter", menu, 640, 160, "BTN_QUIT");
			var info = Button("uiBtnInfo", menu, 100, 60, "BTN_INFO");
			var sound = Button("uiBtnSound", menu, 1180, 60);
			// Children do not follow their parent's position here, so the icon repeats the
			// button's coordinates.
			var soundIcon = Add<Image>("soundIcon", sound.transform, 1180, 60);
			var fingerUI = Add<Image>("MouchesMenu", menu, 900, 560).gameObject;
			menu.gameObject.AddComponent<MoucheMenu>().fingerUI = fingerUI;

			var infoPanel = Add<Image>("uiInfoPanel", scene, 640, 360).transform;
			// Both panels name their label "Text", and every button label is named "Label";
			// lookups by name must not assume these are unique.
			Label("Text", infoPanel, 640, 400, "LBL_INFO");
			var closeInfoPanel = Button("uiBtnCloseInfoPanel", infoPanel, 640, 300, "BTN_CLOSE");
			var playGamesPanel = Add<Image>("uiPlayGamesPanel", scene, 640, 360).transform;
			Label("Text", playGamesPanel, 640, 400, "LBL_PLAY_GAMES");
			var closePlayGamesPanel = Button("uiBtnClosePlayGamesPanel", playGamesPanel, 640, 300, "BTN_CLOSE");
			var pelmeNixPanel = Add<Image>("uiPelmeNixPanel", scene, 640, 360).gameObject;

			// The rect is centred on the object's position: x 640 - 640 to 640 + 640 and y 680 -
			// 40 to 680 + 40, so the bar covers the top 80 pixels across the full width.
			var bar = Add<RectTransform>("uiBarPanel", scene, 640, 680);
			bar.rect = new Rect(-640, -40, 1280, 80);
			var barPanel = bar.transform;
			var pause = Button("uiBtnPause", barPanel, 40, 680);

			var messageRect = Add<RectTransform>("uiMessagePanel", scene, 640, 400);
			var messagePanel = messageRect.gameObject;
			messagePanel.AddComponent<Image>();
			// These two buttons hang from the scene root, not from the message panel, so hiding
			// the panel does not hide them through the hierarchy.
			var nextOrReload = Button("uiBtnNextOrReload", scene, 640, 280);
			var textNextOrReload = Label("uiTextBtnNextOrReload", nextOrReload.transform, 660, 280);
			var endLevelLeaderboard = Button("uiBtnEndLevelLeaderboard", scene, 640, 200);

			// All managers share one object. Once the root is active, every object under it counts
			// as active at once, so Singleton.Instance finds these components even from an Awake
			// that runs before their own. No AssetsLoadingHelper is placed here; Instance makes
			// one on a new root object the first time it is asked for.
			var managers = Add("Managers", scene);
			managers.AddComponent<LocalizationManager>();
			managers.AddComponent<SpriteFactory>().uiBarPanel = bar.gameObject;
			var sceneManager = managers.AddComponent<SceneManager>();
			sceneManager.background = background;
			sceneManager.musicAudioSource = music;

			var uiManager = managers.AddComponent<UiManager>();
			uiManager.uiInfoPanel = infoPanel.gameObject;
			uiManager.uiMenuPanel = menu.gameObject;
			uiManager.uiBarPanel = bar.gameObject;
			uiManager.uiMessagePanel = messagePanel;
			uiManager.uiTxtMessage = Label("uiTextMessage", messageRect.transform, 640, 400);
			uiManager.uiTxtMessage_surligne = Label("uiTextMessage_surligne", messageRect.transform, 640, 400);
			uiManager.uiBtnNextOrReload = nextOrReload;
			uiManager.uiTxtBtnNextOrReload = textNextOrReload;
			uiManager.uiMessagePanelRectTransform = messageRect;
			uiManager.uiPlayGamesPanel = playGamesPanel.gameObject;
			uiManager.uiBtnEndLevelLeaderboard = endLevelLeaderboard;
			uiManager.soundIcon = soundIcon;
			uiManager.btnNextOrReloadIcon = Add<Image>("btnNextOrReloadIcon", nextOrReload.transform, 600, 280);

			var deroulement = managers.AddComponent<Deroulement>();
			deroulement.MenuPanel = menu.gameObject;
			deroulement.uiBtnReprendre = reprendre;
			deroulement.uiBtnNouvellePartie = nouvellePartie;
			deroulement.uiBtnQuitter = quitter;
			deroulement.uiBtnPause = pause;
			// Each bar label has a _surligne twin at the same spot; the four pairs sit at x 200,
			// 480, 800 and 1080 along y 680.
			deroulement.uiTextNiveau = Label("uiTextNiveau", barPanel, 200, 680);
			deroulement.uiTextNiveau_surligne = Label("uiTextNiveau_surligne", barPanel, 200, 680);
			deroulement.uiTextTempsRestant = Label("uiTextTempsRestant", barPanel, 480, 680);
			deroulement.uiTextTempsRestant_surligne = Label("uiTextTempsRestant_surligne", barPanel, 480, 680);
			deroulement.uiTextMouches = Label("uiTextMouches", barPanel, 800, 680);
			deroulement.uiTextMouches_surligne = Label("uiTextMouches_surligne", barPanel, 800, 680);
			deroulement.uiTxtHardcoreBestScore = Label("uiTxtHardcoreBestScore", barPanel, 1080, 680);
			deroulement.uiTxtHardcoreBestScore_surligne = Label("uiTxtHardcoreBestScore_surligne", barPanel, 1080, 680);
			deroulement.uiMessagePanel = messagePanel;
			deroulement.uiBtnNextOrReload = nextOrReload;
			deroulement.uiBtnBuyComplete = buyComplete;
			deroulement.uiBtnInfo = info;
			deroulement.uiInfoPanel = infoPanel.gameObject;
			deroulement.uiBtnCloseInfoPanel = closeInfoPanel;
			deroulement.uiBtnReadManual = readManual;
			deroulement.uiBtnpelmenix = pelmenix;
			deroulement.uiPelmeNixPanel = pelmeNixPanel;
			deroulement.uiBtnSound = sound;
			deroulement.fingerUI = fingerUI;
			deroulement.uiPlayGamesPanel = playGamesPanel.gameObject;
			deroulement.uiBtnPlayGames = playGames;
			deroulement.uiBtnClosePlayGamesPanel = closePlayGamesPanel;
			deroulement.uiBtnEndLevelLeaderboard = endLevelLeaderboard;

			managers.AddComponent<GooglePlayGamesServicesClient>().uiBtnPlayGames = playGames;

			// Activation wakes the objects depth first in the order they were added: each object's
			// components Awake then OnEnable, then its children. Managers, added last, therefore
			// wake after every label's LocalizedText.
			root.SetActive(true);
		}

		/// <summary>
		/// The position is set as an absolute screen position, since nothing here is relative to
		/// the parent.
		/// </summary>
		private static GameObject Add(string name, Transform parent, float x = 0, float y = 0)
		{
			var gameObject = new GameObject(name);
			gameObject.transform.SetParent(parent);
			gameObject.transform.position = new Vector3(x, y);
			return gameObject;
		}

		/// <summary>
		/// Every component gets a fresh object of its own.
		/// </summary>
		private static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component =>
			Add(name, parent, x, y).AddComponent<T>();

		/// <summary>
		/// Without a key the Text gets no LocalizedText.
		/// </summary>
		private static Text Label(string name, Transform parent, float x, float y, string key = null)
		{
			var text = Add<Text>(name, parent, x, y);
			if (key != null)
			{
				text.gameObject.AddComponent<LocalizedText>().key = key;
			}
			return text;
		}

		private static Button Button(string name, Transform parent, float x, float y, string key = null)
		{
			var button = Add<Button>(name, parent, x, y);
			if (key != null)
			{
				// The label takes the button's own coordinates and lies on top of it.
				Label("Label", button.transform, x, y, key);
			}
			return button;
		}
	}
}
