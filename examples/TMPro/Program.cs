// Feeds a string, a character at a time, to the two input validators, as an input field would, then
// hosts Benchmark03 for one frame with SpawnType 0 and with SpawnType 1, and prints what it made.
using System;
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;

var input = args.Length > 0 ? args[0] : "1234567890";
foreach (var validator in new TMP_InputValidator[] { new TMP_DigitValidator(), new TMP_PhoneNumberValidator() })
{
	var text = "";
	var caret = 0;
	foreach (var ch in input)
	{
		var result = validator.Validate(ref text, ref caret, ch);
		Console.WriteLine($"{validator.GetType().Name} '{ch}': {(result == 0 ? "refused" : $"'{result}'")}, text \"{text}\", caret {caret}");
	}
}

foreach (var spawnType in new[] { 0, 1 })
{
	Host.Reset();
	var benchmark = new GameObject("Benchmark03").AddComponent<Benchmark03>();
	benchmark.SpawnType = spawnType;
	benchmark.TheFont = new Font("Arial");
	Host.Frame();
	Console.WriteLine($"Benchmark03 SpawnType {spawnType}:");
	var made = Host.Objects.Where(o => o != benchmark.gameObject).Select(o =>
	{
		var textMeshPro = o.GetComponent<TextMeshPro>();
		var textMesh = o.GetComponent<TextMesh>();
		return textMeshPro != null
			? $"TextMeshPro \"{textMeshPro.text}\" {textMeshPro.alignment}, size {textMeshPro.fontSize}, {textMeshPro.color}, at {o.transform.position}"
			: $"TextMesh \"{textMesh.text}\" {textMesh.anchor}, size {textMesh.fontSize}, {textMesh.color}, font {textMesh.font.name}, material {o.GetComponent<MeshRenderer>().sharedMaterial.name}, at {o.transform.position}";
	});
	foreach (var kind in made.GroupBy(line => line))
	{
		Console.WriteLine($"  {kind.Count()} x {kind.Key}");
	}
}
