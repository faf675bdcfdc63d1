// Stand-in for the rest of the Unity engine the game's scripts call, not the engine: rendering
// (nothing is drawn), animation (nothing animates), audio, time, input, application, resources,
// WWW, yield instructions, UI, event interfaces and analytics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public class HideInInspector : Attribute { }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	public class Renderer : Component
	{
		public Material material;
		public bool isVisible { get; private set; }

		/// <summary>Visible while active, enabled, and in front of the main camera within 1000 units.</summary>
		internal static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			foreach (GameObject go in Engine.objects.ToList())
				foreach (Renderer r in go.components.OfType<Renderer>().ToList())
				{
					Vector3 d = cam == null ? Vector3.zero : r.transform.position - cam.transform.position;
					bool visible = cam != null && r.enabled && go.activeInHierarchy && Vector3.Dot(d, cam.transform.forward) > 0 && d.magnitude <= 1000;
					if (visible == r.isVisible) continue;
					r.isVisible = visible;
					Engine.SendMessage(go, visible ? "OnBecameVisible" : "OnBecameInvisible");
				}
		}
	}

	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time; }
	public class MeshFilter : Component { public Mesh mesh; }
	public class Mesh : Object { }
	public class Light : Component { public Color color = Color.white; }
	public class Canvas : Component { }
	public class TextAsset : Object { public string text; }

	/// <summary>Keeps the values set on it.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
		public float GetFloat(string propertyName) => floats.GetValueOrDefault(propertyName);
		public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
		public Color GetColor(string propertyName) => colors.GetValueOrDefault(propertyName);
	}

	public class Camera : Component
	{
		public Color backgroundColor;

		public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
	}

	public static class RenderSettings
	{
		public static Color ambientLight, fogColor;
	}

	/// <summary>Draws nothing; keeps what was last set and the last wire cube.</summary>
	public static class Gizmos
	{
		public static Matrix4x4 matrix;
		public static Color color;
		public static Vector3 wireCubeCenter, wireCubeSize;

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
			wireCubeCenter = center;
			wireCubeSize = size;
		}
	}

	/// <summary>Keeps its bools and the last state played.</summary>
	public class Animator : Component
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public string state;

		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.GetValueOrDefault(name);
		public void Play(string stateName) => state = stateName;
	}

	public class Animation : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true from here on, unlike Unity, where it turns false once the clip has
		/// finished.
		/// </summary>
		public bool Play() => isPlaying = true;
	}

	public class AudioClip : Object { public float length; }

	/// <summary>Plays for its clip's length, in real time.</summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool mute;
		public bool playOnAwake = true;
		float end;

		public bool isPlaying => Time.realtimeSinceStartup < end;
		public void Play() => end = Time.realtimeSinceStartup + (clip == null ? 0 : clip.length);
	}

	public class AudioListener : Component
	{
		public static float volume = 1;
	}

	public static class Time
	{
		public static float deltaTime, unscaledDeltaTime, time, realtimeSinceStartup;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static readonly HashSet<string> keysDown = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		public static Vector3 acceleration;

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key.ToString());
		/// <summary>
		/// An unknown name gives false here, unlike Unity, which throws an ArgumentException for a
		/// key name it does not know.
		/// </summary>
		public static bool GetKeyDown(string name) => keysDown.Contains(name);

		/// <summary>The host presses a key: it is down for the next frame.</summary>
		public static void PressKey(string name) => keysDown.Add(name);
	}

	public static class Application
	{
		public static string version = "1.0";
		public static string identifier = "com.example.ballgame";
		public static int targetFrameRate;
		public static bool isEditor => false;
		public static string loadedLevelName;
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), identifier);
		public static event Action quitting;

		/// <summary>
		/// Opens nothing: it only prints OpenURL and the address to the console, where Unity opens
		/// the address.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		/// <summary>
		/// Only raises quitting, and the process keeps running, unlike a Unity player, which shuts
		/// down.
		/// </summary>
		public static void Quit() => quitting?.Invoke();
	}

	public enum DeviceType { Desktop }

	public static class SystemInfo
	{
		public static string deviceModel => RuntimeInformation.OSArchitecture + " PC";
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => DeviceType.Desktop;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static int processorCount => Environment.ProcessorCount;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogException(Exception exception) => Console.WriteLine(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace?.Split('\n')[0]);
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>The host registers an asset: it leaves the scene, gets no messages and outlives scene loads.</summary>
		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
			if (asset is GameObject go)
				foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) Engine.objects.Remove(t.gameObject);
		}

		/// <summary>A registered asset, else Resources/path.txt beside the program as a TextAsset, else null.</summary>
		public static Object Load(string path)
		{
			if (assets.TryGetValue(path, out Object asset)) return asset;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}

		/// <summary>
		/// Does nothing, while Unity's frees assets that are no longer referenced.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < until;
	}

	/// <summary>A real HTTP GET, done when made. WWW_REDIRECT (environment), when set, replaces the
	/// scheme, host and port of every address.</summary>
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text { get; } = "";
		public string error { get; }

		public WWW(string url)
		{
			string redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
			if (!string.IsNullOrEmpty(redirect)) url = redirect.TrimEnd('/') + new Uri(url).PathAndQuery;
			try
			{
				using HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
				if (response.IsSuccessStatusCode) text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				else error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public override bool keepWaiting => false;

		public static string EscapeURL(string s) => Uri.EscapeDataString(s);
	}

	public class RectTransform
	{
		public Vector2 sizeDelta;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Component
	{
		public Color color = Color.white;
		/// <summary>
		/// A plain object made per graphic, not a component of its game object as Unity's
		/// RectTransform is.
		/// </summary>
		public RectTransform rectTransform { get; } = new RectTransform();
	}

	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { }
	public class InputField : Component { public string text = ""; public Graphic placeholder; }
	public class Toggle : Component { public bool isOn; }
	public class Slider : Component { public float value; }
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>
		/// Sends nothing: it only prints the event name, where Unity's uploads the event with its
		/// data.
		/// </summary>
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) => Debug.Log("Analytics " + customEventName);
	}
}
