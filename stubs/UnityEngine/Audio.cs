// Stand-in for Unity (the host engine, not rebuilt): sound sources keep their play state; no sound is produced.
namespace UnityEngine.Audio
{
	// The game imports this namespace and uses nothing of it; a type makes the namespace exist.
	public class AudioMixer : Object { }
}

namespace UnityEngine
{
	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public AudioDataLoadState loadState { get; private set; }

		public bool LoadAudioData()
		{
			loadState = AudioDataLoadState.Loaded;
			return true;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		private bool playing, paused;
		private float start, pausedAt;

		/// <summary>A clip that does not loop ends after its length, in game time.</summary>
		public bool isPlaying => playing && !paused && (loop || Time.time < start + clip.length);

		public void Play()
		{
			playing = clip != null;
			paused = false;
			start = Time.time;
		}

		public void PlayDelayed(float delay)
		{
			Play();
			start += delay;
		}

		public void Pause()
		{
			if (!paused) pausedAt = Time.time;
			paused = true;
		}

		public void UnPause()
		{
			if (paused) start += Time.time - pausedAt;
			paused = false;
		}

		public void Stop() => playing = paused = false;

		private void OnEnable()
		{
			if (playOnAwake) Play();
		}

		private void OnDisable() => Stop();
	}
}
