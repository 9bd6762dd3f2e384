// Stand-in for the Unity engine: UnityEngine.AudioSource and AudioClip — the playing state is kept, no sound is made.
namespace UnityEngine {
	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		internal int oneShotCount;
		internal AudioClip lastOneShot;

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip clip) {
			oneShotCount++;
			lastOneShot = clip;
		}
	}

	public sealed class AudioClip : Object {
	}
}
