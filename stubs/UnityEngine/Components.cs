// Stand-in for the Unity engine's built-in components. They hold their values; nothing is drawn
// or heard, and the only physics is Host's: velocity moves a rigidbody, spheres meet as triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum LightShadows { None, Hard, Soft }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;

		//no mass: every mode changes the velocity by the force
		public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual float Reach => 0.5f * MaxScale;
		internal float MaxScale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override float Reach => radius * MaxScale;
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public float length;
		public float speed = 1f;
	}

	public class Animation : Behaviour
	{
		List<AnimationState> clips = new List<AnimationState>();
		string playing;
		double endTime;

		//the scene's part: a named clip of a given length
		public void AddClip(string clipName, float length) => clips.Add(new AnimationState { name = clipName, length = length });

		public AnimationState this[string clipName] => clips.Find(c => c.name == clipName);

		public bool isPlaying => playing != null && Time.time < endTime;
		public bool IsPlaying(string clipName) => isPlaying && playing == clipName;

		public bool Play(string clipName)
		{
			AnimationState clip = this[clipName];
			if (clip == null)
			{
				Debug.Log("The animation state " + clipName + " could not be played because it couldn't be found!");
				return false;
			}
			playing = clipName;
			endTime = Time.time + clip.length / clip.speed;
			return true;
		}

		public void CrossFade(string clipName, float fadeLength = 0.3f) => Play(clipName);

		public void Stop() => playing = null;
	}

	public class AudioClip : Object { }
	public class Texture : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool isPlaying;

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Light : Behaviour
	{
		public Color color = new Color(1, 1, 1);
		public float intensity = 1f;
		public LightShadows shadows;
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public float farClipPlane = 1000f;

		//the camera tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.objects)
					if (go.tag == "MainCamera" && Host.Live(go) && go.activeInHierarchy) return go.GetComponent<Camera>();
				return null;
			}
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
		public static Color fogColor;
		public static float fogEndDistance = 300f;
	}

	public static class QualitySettings
	{
		//the host names the levels
		public static string[] names = new string[0];
		static int level;

		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
	}
}
