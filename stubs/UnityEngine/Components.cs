// Stand-in for Unity's engine (the real one can't be had here): the built-in components and assets
// the scripts call. Most only hold what is set; sounds, clips and movies that play are reported.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }
	/// <summary>
	/// The width and height are dropped here, so the texture keeps no size, unlike Unity, which
	/// makes a texture of that size.
	/// </summary>
	public class Texture2D : Texture { public Texture2D(int width, int height) { } }
	public class Font : Object { }
	/// <summary>
	/// Every clip lasts one second here unless a test sets it, whereas in Unity the length is
	/// read-only and comes from the clip's audio.
	/// </summary>
	public class AudioClip : Object { public float length = 1; }

	public class MovieTexture : Texture
	{
		[NonSerialized] public bool isPlaying;
		public void Play()
		{
			isPlaying = true;
			Engine.report("movie " + name);
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Material source)
		{
			name = source.name.EndsWith(" (Instance)") ? source.name : source.name + " (Instance)";
			mainTexture = source.mainTexture;
			color = source.color;
			properties = new Dictionary<string, object>(source.properties);
		}
		public Material(string name) { this.name = name; }

		/// <summary>
		/// Setting "_Color" only goes into the property table here and leaves color unchanged,
		/// whereas in Unity color and the "_Color" property are one value.
		/// </summary>
		public void SetColor(string property, Color value) { properties[property] = value; }
		public void SetTexture(string property, Texture value)
		{
			if (property == "_MainTex")
				mainTexture = value;
			else
				properties[property] = value;
		}
		public void SetTextureOffset(string property, Vector2 value) { properties[property + " offset"] = value; }
		public void SetTextureScale(string property, Vector2 value) { properties[property + " scale"] = value; }

		public override string ToString()
		{
			string s = name + " texture " + (mainTexture == null ? "none" : mainTexture.name) + (color.a < 1 ? " alpha " + color.a.ToString("0.###") : "");
			foreach (var p in properties)
				s += " " + p.Key + " " + p.Value;
			return s;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] bool instanced;

		/// <summary>As Unity, the first read makes this renderer's own copy of its material.</summary>
		public Material material
		{
			get
			{
				if (!instanced && sharedMaterial != null)
					sharedMaterial = new Material(sharedMaterial);
				instanced = true;
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				instanced = false;
			}
		}

		/// <summary>
		/// This is the object's position and scale taken as a box, not the world bounds of the mesh
		/// as in Unity.
		/// </summary>
		public Bounds bounds { get { return Collider.box(transform); } }
		public override string ToString() { return GetType().Name + (enabled ? "" : " disabled") + " material " + sharedMaterial; }
	}

	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time, endWidth;
		public override string ToString() { return "TrailRenderer time " + time + " endWidth " + endWidth; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public override string ToString() { return "TextMesh \"" + text + "\""; }
	}

	/// <summary>An axis-aligned box from the object's position and scale.</summary>
	public class Collider : Component
	{
		public bool isTrigger, enabled = true;
		public Bounds bounds { get { return box(transform); } }

		/// <summary>
		/// Every collider is a unit box scaled by the object, ignoring its rotation and shape,
		/// unlike Unity, where a sphere, capsule or mesh collider keeps its shape.
		/// </summary>
		internal static Bounds box(Transform t)
		{
			Vector3 s = t.lossyScale;
			return new Bounds(t.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
		}

		public Vector3 ClosestPointOnBounds(Vector3 p)
		{
			Vector3 a = bounds.min, b = bounds.max;
			return new Vector3(Math.Clamp(p.x, a.x, b.x), Math.Clamp(p.y, a.y, b.y), Math.Clamp(p.z, a.z, b.z));
		}
		public override string ToString() { return GetType().Name + (isTrigger ? " trigger" : "") + (enabled ? "" : " disabled"); }
	}

	public class CharacterController : Collider { }
	public enum CollisionFlags { None }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public override string ToString() { return "Rigidbody velocity " + velocity; }
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Collision(Collider other) { collider = other; }
	}

	/// <summary>A plain pinhole (or orthographic) projection onto the 1280 x 720 screen.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, orthographicSize = 5;
		public bool orthographic;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					if (go.camera != null && go.camera.enabled)
						return go.camera;
				return null;
			}
		}

		float focal { get { return Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		float unit { get { return Screen.height / 2f / orthographicSize; } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float k = orthographic ? unit : focal / v.z;
			return new Vector3(Screen.width / 2f + v.x * k, Screen.height / 2f + v.y * k, v.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			float dx = s.x - Screen.width / 2f, dy = s.y - Screen.height / 2f;
			if (orthographic)
				return new Ray(transform.position + transform.rotation * new Vector3(dx / unit, dy / unit, 0), transform.rotation * Vector3.forward);
			return new Ray(transform.position, transform.rotation * new Vector3(dx / focal, dy / focal, 1));
		}
		public override string ToString() { return "Camera " + (orthographic ? "orthographic size " + orthographicSize : "fieldOfView " + fieldOfView); }
	}

	public class AnimationClip : Object
	{
		public float length = 1;
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	/// <summary>A played clip runs for its length (divided by its speed); a change of clip is reported.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip[] clips = new AnimationClip[0];
		[NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[NonSerialized] string current;
		[NonSerialized] float since;

		public void AddClip(AnimationClip clip, string newName)
		{
			clip.name = newName;
			Array.Resize(ref clips, clips.Length + 1);
			clips[clips.Length - 1] = clip;
		}

		public AnimationClip GetClip(string name) { return Array.Find(clips, c => c.name == name); }

		public AnimationState this[string name]
		{
			get
			{
				if (GetClip(name) == null)
					return null;
				if (!states.ContainsKey(name))
					states[name] = new AnimationState();
				return states[name];
			}
		}

		public bool Play(string name)
		{
			AnimationClip clip = GetClip(name);
			if (clip == null)
				return false;
			if (name != current && gameObject.activeInHierarchy)
				Engine.report("animation " + name + " on " + gameObject.name);
			current = name;
			since = Time.time;
			return true;
		}
		/// <summary>
		/// This switches at once with no blending, whereas Unity fades the clip in over 0.3 seconds
		/// by default.
		/// </summary>
		public void CrossFade(string name)
		{
			if (!IsPlaying(name))
				Play(name);
		}

		/// <summary>
		/// A clip stops counting as playing after one length even when it loops, unlike Unity.
		/// </summary>
		public bool isPlaying { get { return current != null && Time.time - since < GetClip(current).length / this[current].speed; } }
		public bool IsPlaying(string name) { return name == current && isPlaying; }
		public override string ToString() { return "Animation " + (isPlaying ? "playing " + current : "still"); }
	}

	/// <summary>Play and PlayOneShot report the clip; a played clip plays for its length, or until Pause or Stop when looping, or until another clip is set.</summary>
	public class AudioSource : Behaviour
	{
		AudioClip currentClip;
		public AudioClip clip { get { return currentClip; } set { playing &= value == currentClip; currentClip = value; } }
		public float volume = 1, time;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] float since;

		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - since < clip.length); } }

		public void Play()
		{
			playing = true;
			since = Time.time;
			Engine.report("sound " + (clip == null ? "none" : clip.name) + (volume == 0 ? " (muted)" : ""));
		}
		public void PlayOneShot(AudioClip shot) { PlayOneShot(shot, 1); }
		/// <summary>
		/// The volumeScale is ignored here, whereas Unity scales the shot's volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip shot, float volumeScale) { Engine.report("sound " + (shot == null ? "none" : shot.name) + (volume == 0 ? " (muted)" : "")); }
		public void Pause() { playing = false; }
		public void Stop() { playing = false; time = 0; }
		public override string ToString() { return "AudioSource " + (clip == null ? "none" : clip.name) + " volume " + volume + (isPlaying ? " playing" : ""); }
	}

	public struct Particle
	{
		public Vector3 position;
		public float size, rotation;
	}

	/// <summary>Holds the particles that are set on it; it runs no simulation of its own.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEnergy = 1, maxEnergy = 1, minEmission = 1, maxEmission = 1, maxSize = 1;
		Particle[] list = new Particle[0];
		public Particle[] particles { get { return (Particle[])list.Clone(); } set { list = (Particle[])value.Clone(); } }
		public override string ToString() { return "ParticleEmitter " + (emit ? "emitting" : "off") + " particles " + list.Length; }
	}

	public class ParticleAnimator : Component
	{
		public float sizeGrow;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public override string ToString() { return "MeshFilter " + (sharedMesh == null ? "none" : sharedMesh.ToString()); }
	}

	/// <summary>Its arrays are copied in and out, as Unity's are.</summary>
	public class Mesh : Object
	{
		Vector3[] vertexList = new Vector3[0], normalList = new Vector3[0];
		Vector4[] tangentList = new Vector4[0];
		Color[] colorList = new Color[0];
		Vector2[] uvList = new Vector2[0];
		int[] triangleList = new int[0];

		/// <summary>
		/// This is set by hand only: unlike Unity, assigning triangles does not recalculate it, and
		/// indices outside the vertex array are not rejected.
		/// </summary>
		public Bounds bounds;
		public Vector3[] vertices { get { return (Vector3[])vertexList.Clone(); } set { vertexList = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])normalList.Clone(); } set { normalList = (Vector3[])value.Clone(); } }
		public Vector4[] tangents { get { return (Vector4[])tangentList.Clone(); } set { tangentList = (Vector4[])value.Clone(); } }
		public Color[] colors { get { return (Color[])colorList.Clone(); } set { colorList = (Color[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvList.Clone(); } set { uvList = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])triangleList.Clone(); } set { triangleList = (int[])value.Clone(); } }

		public void Clear()
		{
			vertexList = new Vector3[0]; normalList = new Vector3[0]; tangentList = new Vector4[0];
			colorList = new Color[0]; uvList = new Vector2[0]; triangleList = new int[0];
		}
		public override string ToString() { return "mesh vertices " + vertexList.Length + " triangles " + triangleList.Length / 3 + " bounds " + bounds.center + " " + bounds.size; }
	}
}
