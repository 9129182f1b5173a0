// Stand-in for Unity (the host engine, not rebuilt): asset bundles read from folders, JSON, player
// preferences, the application, the log, and a social platform with no signed-in user.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SceneManagement
{
	// The game imports this namespace and uses nothing of it (one scene, never reloaded).
	public static class SceneManager { }
}

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) => this.text = text;

		public string text { get; }
	}

	/// <summary>A bundle is a folder; an asset is the file of that name, whatever its extension.</summary>
	public class AssetBundle : Object
	{
		private string folder;

		public static AssetBundle LoadFromFile(string path) =>
			Directory.Exists(path) ? new AssetBundle { folder = path, name = Path.GetFileName(path) } : null;

		public T LoadAsset<T>(string name) where T : Object
		{
			var file = Directory.GetFiles(folder, name + ".*").FirstOrDefault();
			if (file == null) return null;
			if (typeof(T) == typeof(TextAsset))
			{
				return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = name };
			}
			var bytes = File.ReadAllBytes(file);
			Object asset;
			if (typeof(T) == typeof(AudioClip))
			{
				// A canonical WAV file: 44 bytes of header, the byte rate at offset 28.
				asset = new AudioClip { length = (bytes.Length - 44f) / BitConverter.ToInt32(bytes, 28) };
			}
			else
			{
				// A PNG file: width and height at offsets 16 and 20, big-endian.
				var texture = new Texture2D { name = name, width = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), height = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)) };
				asset = typeof(T) == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
			}
			asset.name = name;
			return (T)asset;
		}
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
	}

	/// <summary>Kept in a file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> values;

		private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		private static Dictionary<string, int> Values => values ??= File.Exists(FilePath)
			? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var value) ? value : defaultValue;

		public static void SetInt(string key, int value) => Values[key] = value;

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => $"{p.Key}={p.Value}"));
		}
	}

	public enum SystemLanguage { English = 10, French = 14 }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		public static SystemLanguage systemLanguage =>
			(Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("fr") ? SystemLanguage.French : SystemLanguage.English;

		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		/// <summary>The host may point it elsewhere (the tests do).</summary>
		public static string persistentDataPath { get; set; } =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppDomain.CurrentDomain.FriendlyName);

		public static void Quit() => Host.Quit();

		// There is no browser here.
		public static void OpenURL(string url) => Console.WriteLine($"OpenURL {url}");
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
	}

	/// <summary>The sign-in service is not rebuilt: no user is ever signed in.</summary>
	public static class Social
	{
		public static ISocialPlatform Active { get; } = new LocalPlatform();

		private sealed class LocalPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser => this;
			public bool authenticated => false;
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
	}
}
