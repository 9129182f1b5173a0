// The start of the game: builds the scene, then runs the stand-in's frame loop on commands read from
// standard input, one a line, and prints the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.DegagezLesMouchesDEMO.Game
{
	public static class Program
	{
		private const string Usage = "commands: wait SECONDS | click NAME | tap X Y | key NAME | screen";

		/// <summary>
		/// Prints the screen once before any command is read; the loop ends at the end of input or
		/// once a frame has set Host.HasQuit, and 0 is returned either way.
		/// </summary>
		public static int Main()
		{
			Scene.Build();
			Console.WriteLine(Screen());
			string line;
			while (!Host.HasQuit && (line = Console.ReadLine()) != null)
			{
				Console.WriteLine(Execute(line));
			}
			return 0;
		}

		/// <summary>Runs one command and returns the screen after it.</summary>
		public static string Execute(string line)
		{
			// Runs of spaces are dropped, so "wait   2" gives ["wait", "2"]; a blank line gives an
			// empty array, FirstOrDefault returns null, and the default case answers with Usage.
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (words.FirstOrDefault())
				{
					case "wait":
						// Runs frames in real time for that many seconds. The invariant culture
						// makes "0.5" parse the same on every locale.
						Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
						break;
					case "click":
						// Only a button whose object is active in the hierarchy counts, so a
						// button under a hidden panel is "not on screen". If two buttons share a
						// name, the first in creation order wins.
						var button = Host.Objects.FirstOrDefault(o => o.name == words[1] && o.activeInHierarchy && o.GetComponent<Button>() != null);
						if (button == null)
						{
							return $"{words[1]} is not on screen";
						}
						// The press holds for the one frame that follows; that frame ends with
						// Input.Clear, so every click is a single mouse-down.
						Host.Press(button.transform.position, button);
						Host.Frame();
						break;
					case "tap":
						// A tap presses at screen pixels X Y with no UI object under it.
						Host.Press(new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
						Host.Frame();
						break;
					case "key":
						// Key names are case sensitive: "Escape" works, but "escape" throws
						// ArgumentException and answers with Usage.
						Host.Key(Enum.Parse<KeyCode>(words[1]));
						Host.Frame();
						break;
					case "screen":
						break;
					default:
						return Usage;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				// A missing argument (IndexOutOfRange), a bad number (Format) or an unknown key
				// name (Argument) gives Usage instead of the screen; any other exception goes up
				// to Main.
				return Usage;
			}
			return Screen();
		}

		/// <summary>One line per active object that shows something, then the buttons, the sounds and the volume.</summary>
		public static string Screen()
		{
			var lines = new List<string>();
			var buttons = new List<string>();
			var sounds = new List<string>();
			// Lines follow creation order of the objects, then component order within each object;
			// a Text with empty text adds nothing.
			foreach (var gameObject in Host.Objects.Where(o => o.activeInHierarchy))
			{
				foreach (var component in gameObject.GetComponents<Component>())
				{
					switch (component)
					{
						case Text text when text.text != "":
							lines.Add($"{gameObject.name}: \"{text.text}\" {text.color}");
							break;
						case Image image:
							lines.Add(FormattableString.Invariant($"{gameObject.name}: image {(image.sprite == null ? "blank" : image.sprite.name)} at {gameObject.transform.position.x:F0} {gameObject.transform.position.y:F0}"));
							break;
						case SpriteRenderer renderer when renderer.sprite != null:
							var bounds = renderer.bounds;
							// The world bounds' two corners go to screen pixels; the line gives
							// their midpoint and difference, e.g. low (600, 300) and high (680,
							// 420) print "at 640 360, size 80 x 120".
							var low = Camera.main.WorldToScreenPoint(bounds.center - bounds.size * 0.5f);
							var high = Camera.main.WorldToScreenPoint(bounds.center + bounds.size * 0.5f);
							lines.Add(FormattableString.Invariant($"{renderer.sprite.name}: at {(low.x + high.x) / 2:F0} {(low.y + high.y) / 2:F0}, size {high.x - low.x:F0} x {high.y - low.y:F0}"));
							break;
						case Slider slider:
							lines.Add($"{gameObject.name}: {slider.value} / {slider.maxValue}");
							break;
						case Button:
							buttons.Add(gameObject.name);
							break;
						case AudioSource source when source.isPlaying:
							sounds.Add(source.clip.name);
							break;
					}
				}
			}
			lines.Add($"buttons: {string.Join(", ", buttons)}");
			// Equal clip names are merged: ["hit", "hit", "buzz"] prints "hit x2, buzz".
			lines.Add($"sounds: {string.Join(", ", sounds.GroupBy(s => s).Select(g => g.Count() > 1 ? $"{g.Key} x{g.Count()}" : g.Key))}");
			// Invariant formatting prints 0.5, never 0,5.
			lines.Add(FormattableString.Invariant($"volume: {AudioListener.volume}"));
			return string.Join(Environment.NewLine, lines);
		}
	}
}
