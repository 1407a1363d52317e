// Stand-in for Unity's built-in components that the game's code names. They keep their state;
// nothing is drawn, animated or played.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public int sortingLayerID;
		public Material sharedMaterial = new Material();

		/// <summary>Like Unity's: the renderer's own material, which is its shared one until set.</summary>
		public Material material
		{
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	/// <summary>3D text; keeps its text, draws nothing.</summary>
	public class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>No physics runs: a body keeps its settings.</summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
	}

	/// <summary>Keeps the colours set on it; nothing is rendered.</summary>
	public class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color>();
		public int renderQueue = 2000;
		public Shader shader;
		public Texture mainTexture;

		public Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public void SetColor(string name, Color color)
		{
			colors[name] = color;
		}

		public Color GetColor(string name)
		{
			Color c;
			return colors.TryGetValue(name, out c) ? c : Color.black;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	/// <summary>A 2D collider: its box is offset from the object's position; no physics runs.</summary>
	public class Collider2D : Component
	{
		public bool enabled = true;
		public Vector2 offset;

		/// <summary>The world-space box around the collider.</summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.TransformPoint(offset), new Vector3(size.x * scale.x, size.y * scale.y, 0f));
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
	}

	/// <summary>
	/// A button's click wiring that a placeholder file gives (Unity keeps it in the button's
	/// serialized onClick): a tap sends the method's name to the object's scripts, or, when none of
	/// them has it, to the nearest parent's that do (a row's button calling its row's script). A
	/// script of the object that takes "OnWiredClick" (NGUI's button) runs the call, as the button
	/// runs its onClick list. A method that takes a GameObject is given the tapped object, as an
	/// onClick entry whose parameter is the button passes it. On an input or a slider, the wiring is
	/// its onChange list (Unity keeps it there): the widget sends OnWiredChange when its value changes.
	/// </summary>
	internal class ClickMessage : MonoBehaviour
	{
		internal string method;

		void OnClick()
		{
			System.Action send = Send;
			if (!gameObject.Receive("OnWiredClick", send))
				Send();
		}

		void OnWiredChange()
		{
			Send();
		}

		void Send()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (t.gameObject.Receive(method, TakesObject(t.gameObject) ? gameObject : null))
					return;
			}
		}

		bool TakesObject(GameObject go)
		{
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			{
				if (b.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(GameObject) }, null) != null)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Keeps its clips and the clip last played; nothing is animated. A clip plays in no time: its
	/// events are sent to the object's scripts as it is played (the intParameter, which Unity also
	/// passes to a method taking an enum), and it has ended.
	/// </summary>
	public class Animation : Behaviour
	{
		internal string clip;
		internal System.Collections.Generic.Dictionary<string, AnimationClip> clips = new System.Collections.Generic.Dictionary<string, AnimationClip>();

		internal AnimationClip GetClip(string name)
		{
			AnimationClip found;
			clips.TryGetValue(name, out found);
			return found;
		}

		public bool Play(string animation)
		{
			clip = animation;
			AnimationClip played = GetClip(animation);
			if (played == null)
				return false;
			played.SendEvents(gameObject);
			return true;
		}

		/// <summary>Clips end at once here, so none is ever playing.</summary>
		public bool isPlaying
		{
			get { return false; }
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		/// <summary>Nothing is drawn: screen and world points are the same.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public float startSize = 1f;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>Removes the live particles; the stand-in has none.</summary>
		public void Clear()
		{
		}
	}

	public class AudioSource : Behaviour
	{
		public bool loop;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	/// <summary>
	/// Keeps the state last played and the clips of its states; nothing is animated. A state that
	/// Play starts plays its clip in no time: the clip's events are sent to the object's scripts, as
	/// Animation does.
	/// </summary>
	public class Animator : Behaviour
	{
		/// <summary>The state last crossfaded to; the stand-in animates nothing.</summary>
		internal string state;
		internal System.Collections.Generic.Dictionary<string, AnimationClip> clips = new System.Collections.Generic.Dictionary<string, AnimationClip>();

		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration)
		{
			state = stateName;
		}

		public void Play(string stateName)
		{
			state = stateName;
			AnimationClip played;
			if (clips.TryGetValue(stateName, out played))
				played.SendEvents(gameObject);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			Play(stateName);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(state);
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string name;

		internal AnimatorStateInfo(string name)
		{
			this.name = name;
		}

		/// <summary>The state's clip length in seconds; the stand-in plays no clips, so 0.</summary>
		public float length
		{
			get { return 0f; }
		}

		public bool IsName(string name)
		{
			return this.name == name;
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	public class ScriptableObject : Object
	{
	}

	public sealed class AnimationEvent
	{
		internal string functionName;
		public int intParameter;
		/// <summary>The clip of the Animator state that fired the event.</summary>
		public AnimatorClipInfo animatorClipInfo;
	}

	public class AnimationClip : Object
	{
		readonly System.Collections.Generic.List<AnimationEvent> m_Events = new System.Collections.Generic.List<AnimationEvent>();

		internal AnimationEvent[] events
		{
			get { return m_Events.ToArray(); }
		}

		internal void AddEvent(AnimationEvent evt)
		{
			m_Events.Add(evt);
		}

		/// <summary>Plays the clip in no time: its events go to the object's scripts, with their intParameter.</summary>
		internal void SendEvents(GameObject go)
		{
			foreach (AnimationEvent e in m_Events.ToArray())
				go.SendMessage(e.functionName, e.intParameter, SendMessageOptions.DontRequireReceiver);
		}
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; set; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Takes an encoded image; nothing is decoded for drawing, only a PNG's size is read.
		/// False for no data.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0)
				return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			return true;
		}
	}

	/// <summary>A part of a texture to draw as a 2D sprite.</summary>
	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>In pixels from the rect's corner, as Unity reports it.</summary>
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			return sprite;
		}
	}

	public sealed class AssetBundle : Object
	{
	}

	/// <summary>No keyboard here: the touch keyboard never covers the screen.</summary>
	public sealed class TouchScreenKeyboard
	{
		public static Rect area
		{
			get { return new Rect(0f, 0f, 0f, 0f); }
		}
	}

	/// <summary>
	/// No keyboard or touch device is attached; the host program releases keys for it
	/// (EngineHost.ReleaseKey), each seen as released during the next frame.
	/// </summary>
	public static class Input
	{
		static readonly System.Collections.Generic.HashSet<KeyCode> pending = new System.Collections.Generic.HashSet<KeyCode>();
		static readonly System.Collections.Generic.HashSet<KeyCode> released = new System.Collections.Generic.HashSet<KeyCode>();

		public static bool GetKeyUp(KeyCode key)
		{
			return released.Contains(key);
		}

		internal static void Release(KeyCode key)
		{
			lock (pending)
				pending.Add(key);
		}

		/// <summary>At the start of a frame: the keys released since the last frame become this frame's.</summary>
		internal static void NextFrame()
		{
			released.Clear();
			lock (pending)
			{
				released.UnionWith(pending);
				pending.Clear();
			}
		}
	}

	public enum KeyCode
	{
		None = 0,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286
	}
}
