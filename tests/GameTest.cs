/*
 * Base class for the game tests. Each test gets its own temporary preferences folder, and Start
 * restarts the host and scene until the game reports itself initialized. The helpers drive the
 * game only through the host: console commands, steps of simulated time, and taps placed at a
 * fly's screen position. They read results back from the live objects.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PelmeNix.DegagezLesMouchesDEMO.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PelmeNix.DegagezLesMouchesDEMO.Tests
{
	/// <summary>Each test starts the game as examples/Game does, with its own player preferences.</summary>
	public abstract class GameTest : IDisposable
	{
		/// <summary>
		/// Created once per test and kept across every Start, so saved scores and the mute setting
		/// carry over a restart. Dispose deletes it with its contents.
		/// </summary>
		private readonly string preferences = Directory.CreateTempSubdirectory().FullName;

		protected GameTest()
		{
			// Sets the process-wide locale so the menu starts in English. A test that switches it
			// to French must call Start again to see the change.
			Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
			Start();
		}

		public void Dispose() => Directory.Delete(preferences, true);

		/// <summary>A new start of the program, keeping the player preferences.</summary>
		protected void Start()
		{
			Host.Reset();
			// Set after Host.Reset and before Scene.Build, so the new scene reads and writes
			// preferences in this test's folder.
			Application.persistentDataPath = preferences;
			Scene.Build();
			Until(() => Game.isInitialized);
			// One extra tenth of a second lets the first frames after initialization settle before
			// the test looks at the screen.
			Host.Run(0.1f);
		}

		protected static Deroulement Game => Deroulement.Instance;

		protected static string Run(string command) => Program.Execute(command);

		protected static GameObject Find(string name) => Host.Objects.First(o => o.name == name);

		protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;

		protected static bool Shown(string name) => Find(name).activeInHierarchy;

		protected static bool Playing(string clip) =>
			Host.Objects.SelectMany(o => o.GetComponents<AudioSource>()).Any(s => s.clip != null && s.clip.name == clip && s.isPlaying);

		/// <summary>
		/// Only flies still standing count: a fly whose Resistance has fallen to zero, or whose
		/// object is inactive, is left out.
		/// </summary>
		protected static Mouche[] Flies => Host.Objects.Where(o => o.activeInHierarchy)
			.Select(o => o.GetComponent<Mouche>()).Where(m => m != null && m.Resistance > 0).ToArray();

		/// <summary>
		/// Each loop advances the game 0.05 seconds of simulated time. The time limit is checked
		/// against the wall clock, so a slow machine can time out before the game has run the full
		/// number of seconds.
		/// </summary>
		protected static void Until(Func<bool> condition, double seconds = 3)
		{
			var clock = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
				Host.Run(0.05f);
			}
		}

		protected static void Tap(Mouche fly)
		{
			// The tap is sent in screen pixels. The world position is converted through the main
			// camera, the same way a player's finger would land on the fly.
			var position = Camera.main.WorldToScreenPoint(fly.transform.position);
			Run(FormattableString.Invariant($"tap {position.x} {position.y}"));
		}

		/// <summary>A fly of that kind whose centre no other fly covers.</summary>
		protected static Mouche Lonely(MouchesEnum kind)
		{
			Mouche fly = null;
			// The assignment inside the lambda keeps the last fly found, so the method can return
			// it once the condition holds.
			Until(() => (fly = Flies.FirstOrDefault(f => f.TypeMouche == kind && Alone(f))) != null);
			return fly;
		}

		/// <summary>Taps the fly once no other fly covers its centre.</summary>
		protected static void Hit(Mouche fly)
		{
			Until(() => Alone(fly));
			Tap(fly);
		}

		/// <summary>
		/// Another fly within 0.5 world units counts as covering this one, because a tap could
		/// reach that fly instead.
		/// </summary>
		private static bool Alone(Mouche fly) => Flies.All(other => other == fly || Distance(other, fly) > 0.5f);

		/// <summary>What the action prints on standard output.</summary>
		protected static string Printed(Action action)
		{
			var output = Console.Out;
			var printed = new StringWriter();
			Console.SetOut(printed);
			try
			{
				action();
			}
			finally
			{
				// Restored in finally so that a failing action does not leave later tests writing
				// into this buffer.
				Console.SetOut(output);
			}
			return printed.ToString();
		}

		protected static float Distance(Component a, Component b)
		{
			var offset = a.transform.position - b.transform.position;
			return MathF.Sqrt(offset.x * offset.x + offset.y * offset.y);
		}
	}
}
