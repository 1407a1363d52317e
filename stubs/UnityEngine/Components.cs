// Stand-in for Unity's built-in components that the game's code names. They keep their state;
// nothing is drawn, animated or played.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public int sortingOrder;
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

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
	}

	/// <summary>Keeps the clip last played; nothing is animated.</summary>
	public class Animation : Behaviour
	{
		internal string clip;

		public bool Play(string animation)
		{
			clip = animation;
			return true;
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

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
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

	public class Animator : Behaviour
	{
		/// <summary>The state last crossfaded to; the stand-in animates nothing.</summary>
		internal string state;

		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration)
		{
			state = stateName;
		}

		public void Play(string stateName)
		{
			state = stateName;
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
		public int intParameter;
	}

	public class Texture : Object
	{
	}

	public sealed class Texture2D : Texture
	{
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

	/// <summary>No keyboard or touch device is attached: no key is ever pressed.</summary>
	public static class Input
	{
		public static bool GetKeyUp(KeyCode key)
		{
			return false;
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
