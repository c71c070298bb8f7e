// Stand-in for Unity's engine: blank placeholders for textures, materials, sounds, meshes, renderers,
// cameras, colliders and the immediate-mode GUI. They keep their state; nothing is drawn or heard (sound plays are logged with their volume).
using System;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data = new byte[0];
		public TextAsset() { }
		public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal static TextAsset FromBytes(string name, byte[] bytes) => new TextAsset(bytes) { name = name };
		public byte[] bytes => data;
		public string text => Encoding.UTF8.GetString(data);
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		static Texture2D white;
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public static Texture2D whiteTexture => white ??= new Texture2D(4, 4) { name = "white" };
	}

	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		// No GPU memory is held here, so there is nothing to free.
		public void Release() { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader in this stub, while Unity's Shader.Find returns null when no
		/// shader by that name exists.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<string, int> ints = new System.Collections.Generic.Dictionary<string, int>();
		public Material(Shader shader) { this.shader = shader; name = shader?.name; }
		Material() { } // a placeholder material asset (Resources.Load)
		/// <summary>
		/// Only the shader, colour, render queue and main texture are copied here, so values set
		/// with SetInt on the source are lost; Unity's copy constructor copies every property of
		/// the source material.
		/// </summary>
		public Material(Material source) { shader = source.shader; color = source.color; renderQueue = source.renderQueue; mainTexture = source.mainTexture; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public int renderQueue { get; set; } = 3000;
		public Texture mainTexture { get; set; }
		public void SetInt(string name, int value) => ints[name] = value;
		public int GetInt(string name) => ints.TryGetValue(name, out int v) ? v : 0;
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	// Plays on the frame clock: a clip counts as playing for its length (placeholder clips are silent, length 0); each play is logged.
	public class AudioSource : Behaviour
	{
		float startTime;
		bool playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying => playing && clip != null && (loop || Time.time < startTime + clip.length);
		public void Play() { playing = true; startTime = Time.time; Log(clip, 1f); }
		public void Stop() => playing = false;
		public void PlayOneShot(AudioClip clip) => Log(clip, 1f);
		public void PlayOneShot(AudioClip clip, float volumeScale) => Log(clip, volumeScale);
		// Each play is logged with the volume it is heard at (0 when muted).
		void Log(AudioClip c, float scale) => Debug.Log("[audio] play " + (c == null ? "(no clip)" : c.name) + " volume "
			+ (mute ? 0f : volume * scale).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		Mesh m;
		public Mesh mesh { get => m ??= new Mesh(); set => m = value; }
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled { get; set; } = true;
		public Material material { get => mat ??= new Material((Shader)null); set => mat = value; }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	// Screen and world coordinates are taken as the same here (nothing is projected).
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.SceneObjects())
					if (g.activeInHierarchy) foreach (Component c in g.components) if (c is Camera cam && cam.enabled) return cam;
				return null;
			}
		}
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public float fieldOfView { get; set; } = 60f;
		public RenderTexture targetTexture { get; set; }
		public Ray ScreenPointToRay(Vector3 position) => new Ray(position, Vector3.forward);
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
		public Vector3 WorldToScreenPoint(Vector3 position) => position;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset { get; set; }
		public bool HitTest(Vector3 screenPosition) => false;
		public bool HitTest(Vector3 screenPosition, Camera camera) => false;
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public bool wordWrap { get; set; }
	}

	// Immediate-mode GUI: there is no screen, so labels are not shown.
	public static class GUI
	{
		public static Color backgroundColor { get; set; } = Color.white;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}

namespace UnityEngine.UI
{
	// Only the namespace is used by the game (`using UnityEngine.UI;`).
	public class Graphic : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
	// Only the namespace is used by the game (`using UnityEngine.EventSystems;`).
	public class EventSystem : MonoBehaviour { }
}
