// Stand-in for the game engine (not the engine itself): renderers, meshes, materials, cameras, animators,
// audio and UI keep what the scripts push, so it can be read back. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	/// <summary>
	/// Named values for a shader: colours and floats.
	/// </summary>
	internal class ShaderProperties : Dictionary<string, object>
	{
		public ShaderProperties() { }
		public ShaderProperties(ShaderProperties source) : base(source ?? new ShaderProperties()) { }
	}
}

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Material : Object
	{
		internal Renderer owner;
		readonly ShaderProperties properties;

		public Material(Material source) { properties = new ShaderProperties(source?.properties); }

		public void SetColor(string name, Color value) => properties[name] = value;
		public Color GetColor(string name) => (Color)properties[name];
	}

	public class MaterialPropertyBlock
	{
		internal ShaderProperties properties = new ShaderProperties();

		public void SetColor(string name, Color value) => properties[name] = value;
		public void SetFloat(string name, float value) => properties[name] = value;
		public Color GetColor(string name) => (Color)properties[name];
		public float GetFloat(string name) => (float)properties[name];
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		[NonSerialized] ShaderProperties block = new ShaderProperties();

		/// <summary>
		/// The renderer's own copy of its material, made at the first call.
		/// </summary>
		public Material material
		{
			get
			{
				if (sharedMaterial == null || sharedMaterial.owner != this)
				{
					sharedMaterial = new Material(sharedMaterial) { owner = this };
				}
				return sharedMaterial;
			}
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties) => block = new ShaderProperties(properties.properties);
		public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.properties = new ShaderProperties(block);
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The first enabled camera in the scene.
		/// </summary>
		public static Camera main => Host.scene.Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
	}

	public class Canvas : Behaviour
	{
	}

	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

		public static int StringToHash(string name) => name.Aggregate(17, (hash, c) => hash * 31 + c);

		public void SetBool(int id, bool value) => parameters[id] = value;
		public void SetFloat(int id, float value) => parameters[id] = value;

		/// <summary>
		/// Moves the value toward value, taking about dampTime to reach it.
		/// </summary>
		public void SetFloat(int id, float value, float dampTime, float deltaTime) => SetFloat(id, Mathf.Lerp(GetFloat(id), value, dampTime > 0 ? deltaTime / dampTime : 1));

		public float GetFloat(int id) => parameters.TryGetValue(id, out var value) ? (float)value : 0f;
		public float GetFloat(string name) => GetFloat(StringToHash(name));
		public bool GetBool(string name) => parameters.TryGetValue(StringToHash(name), out var value) && (bool)value;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;

		/// <summary>
		/// What it has played, in order: the stand-in's record, since nothing is heard.
		/// </summary>
		[NonSerialized] public readonly List<AudioClip> played = new List<AudioClip>();

		public void Play() => played.Add(clip);
		public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip);
	}

	public class Font : Object
	{
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public Font font;
	}

	public class Slider : Behaviour
	{
		public float value;
		public bool wholeNumbers;
	}

	public class InputField : Behaviour
	{
		public string text = "";
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);

		public void Invoke()
		{
			foreach (var call in listeners.ToArray())
			{
				call();
			}
		}
	}
}
