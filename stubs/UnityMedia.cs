// Stand-in for Unity's media: Sprite, AudioClip, AudioSource, AudioListener, Animator, ParticleSystem, Trail/LineRenderer.
using System.Collections.Generic;

namespace UnityEngine {

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public static class AudioListener {
		public static bool pause;
	}

	// Clips have no length: a sound counts as playing for a fixed time unless it loops.
	public class AudioSource : Behaviour {
		const float soundLength = 0.5f;

		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;

		float playTime;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; playTime = 0; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		/// <summary>
		/// Both overloads ignore the clip and the volume scale and restart this source's own play
		/// timer, while Unity plays the given clip once, scaled, on top of whatever the source is
		/// already playing.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { Play(); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { Play(); }

		internal override void EngineUpdate() {
			if (!isPlaying || AudioListener.pause || loop) return;
			playTime += Time.unscaledDeltaTime;
			if (playTime >= soundLength) isPlaying = false;
		}
	}

	public class AnimationEvent {
		public float time;
		public string functionName;
	}

	public struct AnimatorStateInfo {
		internal string name;

		public bool IsName(string name) { return this.name == name; }
	}

	public class Animator : Behaviour {
		class State {
			public string name, next;
			public float length;
			public AnimationEvent[] events;
		}

		public float speed = 1;

		Dictionary<string, State> states = new Dictionary<string, State>();
		State current;
		float clock;

		// Host setup (not Unity API): the first state added is the entry state; next == null loops.
		public void AddState(string name, float length, string next, params AnimationEvent[] events) {
			State s = new State { name = name, length = length, next = next, events = events };
			states[name] = s;
			if (current == null) current = s;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			State s;
			if (!states.TryGetValue(stateName, out s)) return;
			if (!float.IsNegativeInfinity(normalizedTime)) clock = normalizedTime * s.length;
			else if (s != current) clock = 0;
			current = s;
		}

		// No blending: the new state starts at once.
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			Play(stateName, layer, normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo { name = current == null ? null : current.name };
		}

		internal override void EngineUpdate() {
			if (!enabled || current == null) return;
			State s = current;
			float prev = clock;
			clock += Time.deltaTime * speed;
			bool end = clock >= s.length;
			foreach (AnimationEvent e in s.events) {
				if (e.time >= prev && (e.time < clock || end && e.time <= s.length)) {
					gameObject.SendMessage(e.functionName);
					if (current != s) return;
				}
			}
			if (end) {
				current = s.next == null ? s : states[s.next];
				clock = 0;
			}
		}
	}

	public class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position;
			public Color32 color;
			public float lifetime;
		}

		public bool enableEmission = true;
		public Color startColor = Color.white;
		public float startSpeed = 5;
		public int maxParticles = 1000;
		public float duration = 1;

		List<Particle> particles = new List<Particle>();
		float playTime;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; playTime = 0; }
		public void Stop() { isPlaying = false; }

		// Each emitted particle lives for the system's duration.
		public void Emit(int count) {
			for (int i = 0; i < count && particles.Count < maxParticles; i++)
				particles.Add(new Particle { position = transform.position, color = startColor, lifetime = duration });
		}

		public int GetParticles(Particle[] buffer) {
			int n = Mathf.Min(buffer.Length, particles.Count);
			particles.CopyTo(0, buffer, 0, n);
			return n;
		}

		public void SetParticles(Particle[] buffer, int size) {
			particles.Clear();
			for (int i = 0; i < size; i++) particles.Add(buffer[i]);
		}

		internal override void EngineAdded() {
			if (GetComponent<ParticleSystemRenderer>() == null) gameObject.AddComponent<ParticleSystemRenderer>();
		}

		/// <summary>
		/// Particles are only aged and removed here and never move, so startSpeed has no effect,
		/// whereas Unity moves each emitted particle at its start speed.
		/// </summary>
		internal override void EngineUpdate() {
			float dt = Time.deltaTime;
			for (int i = particles.Count - 1; i >= 0; i--) {
				Particle p = particles[i];
				p.lifetime -= dt;
				if (p.lifetime <= 0) particles.RemoveAt(i);
				else particles[i] = p;
			}
			if (!isPlaying) return;
			playTime += dt;
			if (playTime >= duration) isPlaying = false;
		}
	}

	public class ParticleSystemRenderer : Renderer {
	}

	public class TrailRenderer : Renderer {
		public float time, startWidth, endWidth;
	}

	public class LineRenderer : Renderer {
		Vector3[] positions = new Vector3[0];

		public int positionCount { get { return positions.Length; } }

		public void SetVertexCount(int count) { System.Array.Resize(ref positions, Mathf.Max(0, count)); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		/// <summary>
		/// The colors are ignored in this stub, while Unity sets the line's start and end colors.
		/// </summary>
		public void SetColors(Color start, Color end) { }
	}
}
