/*
 * End-to-end tests of the game, played through the same console commands and screen a user has.
 * They cover the start menu and language, the level-1 setup, tapping flies, winning and losing a
 * level, pausing, muting, the panels and links, and the message area. Each class inherits a
 * freshly started game.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PelmeNix.DegagezLesMouchesDEMO.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PelmeNix.DegagezLesMouchesDEMO.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void Start_shows_the_menu_in_the_user_language()
		{
			var screen = Program.Screen();
			// 17 / 17 means every resource load step finished before the menu showed.
			Assert.Contains("LoadingSlider: 17 / 17", screen);
			Assert.Contains("Label: \"New game\"", screen);
			Assert.Contains("sounds: Can-can-song", screen);
			Assert.Equal("Best 0", TextOf("uiTxtHardcoreBestScore"));

			Environment.SetEnvironmentVariable("LANG", "fr_FR.UTF-8");
			Start();
			Assert.Contains("Label: \"Nouvelle partie\"", Program.Screen());
			Assert.Equal("Record 0", TextOf("uiTxtHardcoreBestScore"));
		}

		[Fact]
		public void New_game_starts_level_1()
		{
			Run("click uiBtnNouvellePartie");

			var background = Find("Background").GetComponent<SpriteRenderer>();
			Assert.Equal("background_001", background.sprite.name);
			Assert.Equal(2 * Camera.main.orthographicSize * Camera.main.aspect, background.bounds.size.x, 3);
			var flies = Flies;
			// Grouped by kind in enum order: 21 of the first kind, 2 of the second and 1 of the
			// third, 24 flies in all.
			Assert.Equal(new[] { 21, 2, 1 }, flies.GroupBy(f => f.TypeMouche).OrderBy(g => g.Key).Select(g => g.Count()));
			foreach (var fly in flies)
			{
				var position = Camera.main.WorldToScreenPoint(fly.transform.position);
				Assert.InRange(position.x, 0, Screen.width);
				// The top 80 pixels are left free, so no fly starts under the top bar.
				Assert.InRange(position.y, 0, Screen.height - 80);
			}
			Assert.Equal("Level 1", TextOf("uiTextNiveau"));
			Assert.Matches(@"^\d\d / 20 seconds$", TextOf("uiTextTempsRestant"));
			Assert.Equal("Score 0", TextOf("uiTextMouches"));
			Assert.Equal("Best 0", TextOf("uiTxtHardcoreBestScore"));
			Assert.True(Find("uiBtnReprendre").activeSelf);
			// After a new game, the menu finger sits on the resume button.
			Assert.Equal(Find("uiBtnReprendre").transform.position, Game.fingerUI.transform.position);
		}

		[Fact]
		public void Sprites_set_in_the_scene_fill_the_screen()
		{
			foreach (var name in new[] { "First", "Second" })
			{
				var renderer = new GameObject(name).AddComponent<SpriteRenderer>();
				renderer.sprite = Sprite.Create(new Texture2D(), new Rect(0, 0, 160, 90), Vector2.zero);
				// The component is added after the sprite is set, and one frame is run before the
				// size is checked.
				renderer.gameObject.AddComponent<FullscreenSprite>();
				Host.Frame();
				Assert.Equal(2 * Camera.main.orthographicSize * Camera.main.aspect, renderer.bounds.size.x, 3);
			}
		}

		[Fact]
		public void Menu_flies_follow_a_tap_on_the_menu()
		{
			Run("tap 100 200");
			Assert.Equal(new Vector3(100, 200), Game.fingerUI.transform.position);
		}

		[Fact]
		public void Language_switches_and_a_missing_key_is_reported()
		{
			var localization = Singleton<LocalizationManager>.Instance;
			localization.LoadLocalizedText(LanguagesEnum.fr);
			Assert.Equal("Suivant", localization.GetLocalizedValue("BTN_NEXT"));
			Assert.Equal("Localized text not found", localization.GetLocalizedValue("NO_SUCH_KEY"));
		}
	}

	public class PlayTests : GameTest
	{
		[Fact]
		public void Taps_kill_flies_by_their_resistance()
		{
			Run("click uiBtnNouvellePartie");
			var first = Lonely(MouchesEnum.Mouche_001);
			Hit(first);
			Assert.Equal("Score 1", TextOf("uiTextMouches"));
			Assert.True(first.isFalling);
			Assert.False(first.GetComponent<Collider2D>().enabled);
			// 24 flies at start, minus the one now falling, leaves 23.
			Assert.Equal(23, Flies.Length);

			var second = Lonely(MouchesEnum.Mouche_002);
			Hit(second);
			// The second kind needs two hits: the first hit scores nothing, and the kill then adds
			// 2, taking the score from 1 to 3. The third kind adds 3 after three hits, giving 6.
			Assert.Equal("Score 1", TextOf("uiTextMouches"));
			Hit(second);
			Assert.Equal("Score 3", TextOf("uiTextMouches"));
			var third = Lonely(MouchesEnum.Mouche_003);
			for (var i = 0; i < 3; i++)
			{
				Hit(third);
			}
			Assert.Equal("Score 6", TextOf("uiTextMouches"));
			Assert.Equal(3, Game.killedOpponents);

			// The bare background, and a press on the UI over a fly, hit nothing.
			Run("tap 1279 1");
			var fly = Flies.First();
			// A press that lands on a UI panel counts as over the UI, so the fly under it must not
			// be hit.
			Host.Press(Camera.main.WorldToScreenPoint(fly.transform.position), Find("uiBarPanel"));
			Host.Frame();
			Assert.Equal(3, Game.killedOpponents);

			// The falling fly's object is eventually destroyed, and Unity-style null comparison
			// then reports it as null.
			Until(() => first == null, 6);
		}

		[Fact]
		public void Clearing_a_level_wins_and_keeps_the_best_score()
		{
			Run("click uiBtnNouvellePartie");
			while (Flies.Length > 0)
			{
				Tap(Flies.First());
			}
			Run("wait 0.1");
			Assert.Equal(("Well done, the flies are gone!", Color.green), (TextOf("uiTextMessage"), Find("uiMessagePanel").GetComponent<Image>().color));
			Assert.False(Shown("uiBtnNextOrReload"));
			Until(() => Shown("uiBtnNextOrReload"));
			Assert.Equal("chevron-right", Find("btnNextOrReloadIcon").GetComponent<Image>().sprite.name);
			Assert.Equal("Next", TextOf("uiTextBtnNextOrReload"));
			// Clearing level 1 scores 21 × 1 + 2 × 2 + 1 × 3 = 28, and that score is already saved
			// as the best.
			Assert.Equal(28, PlayerPrefs.GetInt("hardcoreBestScore", 0));

			Run("click uiBtnNextOrReload");
			Run("wait 0.1");
			Assert.Equal(25, Flies.Length);
			Assert.Equal(("Level 2", "Score 28", "Best 28"), (TextOf("uiTextNiveau"), TextOf("uiTextMouches"), TextOf("uiTxtHardcoreBestScore")));

			// A restart keeps the preferences folder, so the saved best score survives it.
			Start();
			Assert.Equal("Best 28", TextOf("uiTxtHardcoreBestScore"));
		}

		[Fact]
		public void Time_runs_out_with_a_pause_then_retry_starts_again()
		{
			Run("click uiBtnNouvellePartie");
			Hit(Lonely(MouchesEnum.Mouche_001));
			// After 15.5 of the 20 seconds, the countdown has turned red and the ticking sound is
			// playing.
			Run("wait 15.5");
			Assert.Equal(Color.red, Find("uiTextTempsRestant").GetComponent<Text>().color);
			Assert.True(Playing("sf_tictac"));

			// The first two characters of "dd / 20 seconds" are the seconds left.
			var seconds = TextOf("uiTextTempsRestant").Substring(0, 2);
			Run("click uiBtnPause");
			Assert.True(Shown("uiMenuPanel"));
			// While the pause menu is open the flies are hidden and the ticking stops.
			Assert.Empty(Flies);
			Assert.False(Playing("sf_tictac"));
			Run("wait 2");
			Run("click uiBtnReprendre");
			Assert.Equal(23, Flies.Length);
			// Two seconds of pause must not consume level time; one second of slack covers
			// rounding.
			Assert.InRange(int.Parse(TextOf("uiTextTempsRestant").Substring(0, 2)), int.Parse(seconds), int.Parse(seconds) + 1);

			Until(() => Game.niveauTermine, 6);
			Assert.Equal(("Time's up!", Color.red), (TextOf("uiTextMessage"), Find("uiMessagePanel").GetComponent<Image>().color));
			Assert.True(Playing("reveil-mecanique"));
			Until(() => Shown("uiBtnNextOrReload"));
			Assert.Equal("reload", Find("btnNextOrReloadIcon").GetComponent<Image>().sprite.name);
			Assert.Equal("Retry", TextOf("uiTextBtnNextOrReload"));
			// The alarm must end on its own and not start again.
			Until(() => !Playing("reveil-mecanique"));
			Run("wait 0.5");
			Assert.False(Playing("reveil-mecanique"));

			Run("click uiBtnNextOrReload");
			Run("wait 0.1");
			Assert.Equal(("Level 1", "Score 0"), (TextOf("uiTextNiveau"), TextOf("uiTextMouches")));
			// Retry restarts level 1 with its full 24 flies and a zero score.
			Assert.Equal(24, Flies.Length);
		}
	}

	public class MenuTests : GameTest
	{
		[Fact]
		public void Escape_closes_the_info_panel_then_resumes_then_quits()
		{
			Run("click uiBtnInfo");
			Assert.True(Shown("uiInfoPanel"));
			Run("key Escape");
			Assert.False(Shown("uiInfoPanel"));

			Run("click uiBtnNouvellePartie");
			Run("click uiBtnPause");
			Run("key Escape");
			Assert.False(Shown("uiMenuPanel"));
			// Escape on the pause menu resumes the game with all 24 flies. A second Escape during
			// play quits.
			Assert.Equal(24, Flies.Length);
			Assert.False(Host.HasQuit);
			Run("key Escape");
			Assert.True(Host.HasQuit);
			Assert.Empty(Flies);
		}

		[Fact]
		public void Quit_button_ends_the_program_with_0()
		{
			Host.Reset();
			// The commands are fed through standard input, and Main runs them until the quit
			// button ends the program.
			Console.SetIn(new StringReader("wait 0.5\nclick uiBtnQuitter\nscreen\n"));
			var exitCode = -1;
			var screens = Printed(() => exitCode = Program.Main());
			Assert.Equal(0, exitCode);
			Assert.True(Host.HasQuit);
			Assert.Equal(3, Regex.Matches(screens, "volume: ").Count);
		}

		[Fact]
		public void Sound_button_mutes_and_the_next_start_remembers()
		{
			Run("click uiBtnSound");
			Assert.Equal((0f, "soundOff"), (AudioListener.volume, Find("soundIcon").GetComponent<Image>().sprite.name));
			Start();
			Assert.Equal((0f, "soundOff"), (AudioListener.volume, Find("soundIcon").GetComponent<Image>().sprite.name));
			Run("click uiBtnSound");
			Assert.Equal((1f, "soundOn"), (AudioListener.volume, Find("soundIcon").GetComponent<Image>().sprite.name));
			// The default of 1 would show if nothing had been written, so 0 proves unmuting was
			// saved.
			Assert.Equal(0, PlayerPrefs.GetInt("isMute", 1));
		}

		[Fact]
		public void Open_panels_block_the_menu_until_closed()
		{
			Run("click uiBtnInfo");
			// While the info panel is open, the menu buttons behind it do nothing: no new game
			// starts and sound stays on.
			Run("click uiBtnNouvellePartie");
			Run("click uiBtnSound");
			Assert.Equal((true, 1f), (Shown("uiMenuPanel"), AudioListener.volume));
			Run("click uiBtnCloseInfoPanel");
			Assert.False(Shown("uiInfoPanel"));

			Assert.False(Shown("uiBtnPlayGames"));
			// Opened directly, because its menu button stays hidden in this setup.
			Game.ShowPlayGamesPanel();
			Run("click uiBtnNouvellePartie");
			Assert.Empty(Flies);
			Run("click uiBtnClosePlayGamesPanel");
			Assert.False(Shown("uiPlayGamesPanel"));

			// No user is signed in, so the leaderboard button stays hidden.
			var uiManager = Singleton<UiManager>.Instance;
			uiManager.StartCoroutine(uiManager.AfficherBoutonLeaderboardRetarde(0));
			Run("wait 0.1");
			Assert.False(Shown("uiBtnEndLevelLeaderboard"));
		}

		[Fact]
		public void Links_open_the_manual_the_studio_and_the_store()
		{
			var printed = Printed(() =>
			{
				Run("click uiBtnReadManual");
				Run("click uiBtnpelmenix");
				Run("click uiBtnBuyComplete");
			});
			// TrimEnd removes the line ending that each printed line carries.
			Assert.Equal(new[]
			{
				"OpenURL http://www.games-studio.example/games/flies-fly-away/manual",
				"OpenURL http://www.games-studio.example/",
				"OpenURL https://play.google.com/store/apps/details?id=YOUR_APP_ID",
			}, Regex.Matches(printed, "OpenURL .*").Select(m => m.Value.TrimEnd()));
		}

		[Fact]
		public void Messages_show_and_hide_as_asked()
		{
			var uiManager = Singleton<UiManager>.Instance;
			// The message hides on its own after 0.3 seconds.
			uiManager.AfficherMessage(Color.red, "timed", 0.3f);
			Assert.Equal(("timed", true), (TextOf("uiTextMessage"), Shown("uiMessagePanel")));
			Until(() => !Shown("uiMessagePanel"));

			uiManager.AfficherMessage(Color.green, "with button", "OK", true);
			Assert.Equal(("with button", "OK", true), (TextOf("uiTextMessage_surligne"), TextOf("uiTextBtnNextOrReload"), Shown("uiBtnNextOrReload")));
			uiManager.CacherMessageEtBouton();
			uiManager.AfficherBouton("Again");
			Assert.Equal(("Again", true), (TextOf("uiTextBtnNextOrReload"), Shown("uiBtnNextOrReload")));

			uiManager.CacherMessageEtBouton();
			// With a delay, the message shows at once but the button only appears once the delay
			// has passed.
			uiManager.AfficherMessageEtBoutonRetarde(Color.white, "later", "Go", true, 0.3f);
			Assert.Equal((true, false), (Shown("uiMessagePanel"), Shown("uiBtnNextOrReload")));
			Until(() => Shown("uiBtnNextOrReload"));
		}
	}
}
