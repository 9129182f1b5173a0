/*
 * Unit tests for the TextMesh Pro sample code. They check the digit and phone-number input
 * validators, and the benchmark that spawns labels either as TextMeshPro or as the older TextMesh.
 */
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelmeNix.DegagezLesMouchesDEMO.Tests
{
	public class TMProTests
	{
		[Fact]
		public void Digit_validator_takes_digits_and_moves_the_caret()
		{
			var text = "12";
			var caret = 1;
			var validator = new TMP_DigitValidator();
			// Caret 1 in "12" inserts the digit between them, giving "172", and moves the caret to
			// 2.
			Assert.Equal('7', validator.Validate(ref text, ref caret, '7'));
			Assert.Equal(("172", 2), (text, caret));
			Assert.Equal((char)0, validator.Validate(ref text, ref caret, 'a'));
			Assert.Equal((char)0, validator.Validate(ref text, ref caret, '/'));
			Assert.Equal(("172", 2), (text, caret));
		}

		[Fact]
		public void Phone_number_validator_builds_the_number()
		{
			var text = "";
			var caret = 0;
			var validator = new TMP_PhoneNumberValidator();
			foreach (var digit in "1234567890")
			{
				Assert.Equal(digit, validator.Validate(ref text, ref caret, digit));
			}
			Assert.Equal("(123) 456-7890", text);
			// The caret ends after the last character of the 14-character formatted number.
			Assert.Equal(14, caret);
			Assert.Equal((char)0, validator.Validate(ref text, ref caret, 'x'));
			Assert.Equal("(123) 456-7890", text);
		}

		[Theory]
		[InlineData(0)]
		[InlineData(1)]
		public void Benchmark03_spawns_its_objects(int spawnType)
		{
			Host.Reset();
			var benchmark = new GameObject().AddComponent<Benchmark03>();
			benchmark.SpawnType = spawnType;
			benchmark.NumberOfNPC = 5;
			benchmark.TheFont = new Font("Arial");
			Host.Frame();

			// Everything except the benchmark's own object counts as spawned.
			var made = Host.Objects.Where(o => o != benchmark.gameObject).ToList();
			Assert.Equal(5, made.Count);
			foreach (var gameObject in made)
			{
				if (spawnType == 0)
				{
					var text = gameObject.GetComponent<TextMeshPro>();
					Assert.Equal(("@", 96f, TextAlignmentOptions.Center, new Color(1, 1, 0)), (text.text, text.fontSize, text.alignment, text.color));
				}
				else
				{
					var text = gameObject.GetComponent<TextMesh>();
					Assert.Equal(("@", 96, new Color(1, 1, 0)), (text.text, text.fontSize, text.color));
					// The older TextMesh path reuses the font's material rather than a copy.
					Assert.Same(benchmark.TheFont.material, gameObject.GetComponent<MeshRenderer>().sharedMaterial);
				}
			}
		}
	}
}
