// Stand-in for the Unity engine: time, input, the application, cameras, 2D raycasts, logging,
// PlayerPrefs (a file in the data folder), Resources (src/Resources), assets and WWW (real HTTP).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// A fixed 0.02 seconds per frame, whereas Unity measures each frame's real duration.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float time;
		public static int frameCount;

		internal static void Advance()
		{
			time += deltaTime;
			frameCount++;
		}
	}

	public enum KeyCode
	{
		None, Escape, Space, Return, Backspace, LeftArrow, RightArrow, UpArrow, DownArrow, Mouse0, Mouse1
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();

		public static void Press(KeyCode key)
		{
			down.Add(key);
			held.Add(key);
		}

		public static void Release(KeyCode key)
		{
			up.Add(key);
			held.Remove(key);
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
		}

		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 720 by 1280, whereas Unity reports the actual screen or window size.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
	}

	public static class Application
	{
		public static void LoadLevel(string name)
		{
			EngineLoop.pendingScene = name;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation { scene = name };
			EngineLoop.pendingAsync = op;
			return op;
		}

		public static void Quit()
		{
			EngineLoop.quitRequested = true;
		}

		public static void OpenURL(string url)
		{
			// Only prints the address, whereas Unity opens it with the system's browser or
			// handler.
			EngineLoop.Out.WriteLine("open url: " + url);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public bool isDone;
		public float progress;
		public bool allowSceneActivation = true;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Environment.GetEnvironmentVariable("GAME_DEVICE_ID") ?? Environment.MachineName; }
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineLoop.Out.WriteLine(message); }
	}

	public static class GUILayout
	{
		public static void Label(string text)
		{
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;

		public static Camera main
		{
			get
			{
				List<Camera> all = EngineLoop.FindAll(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToList();
				// Falls back to any enabled camera when none is tagged MainCamera, whereas Unity
				// then gives null.
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// Always maps as an orthographic camera facing along z, ignoring the orthographic
			// flag, field of view and rotation that Unity uses.
			float unit = orthographicSize / (Screen.height / 2f);
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float unit = orthographicSize / (Screen.height / 2f);
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	public static class Physics2D
	{
		/// <summary>The box collider that holds the origin; the nearest centre wins where boxes overlap.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			// The direction is ignored and only box colliders count, whereas Unity casts a ray
			// along the direction against all 2D colliders; point is the origin even on a miss.
			RaycastHit2D hit = new RaycastHit2D { point = origin };
			float best = float.MaxValue;
			foreach (BoxCollider2D box in EngineLoop.FindAll(typeof(BoxCollider2D), false).Cast<BoxCollider2D>().Where(b => b.enabled))
			{
				Vector2 centre = (Vector2)box.transform.position + box.offset;
				Vector2 half = new Vector2(box.size.x * box.transform.localScale.x, box.size.y * box.transform.localScale.y) / 2f;
				Vector2 d = origin - centre;
				if (Math.Abs(d.x) <= half.x && Math.Abs(d.y) <= half.y && d.magnitude < best)
				{
					best = d.magnitude;
					hit.collider = box;
				}
			}
			return hit;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath
		{
			get { return Path.Combine(EngineLoop.DataFolder, "PlayerPrefs.json"); }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		static void Set(string key, string value)
		{
			// Each set writes the file at once, whereas Unity writes prefs on Save or at quit.
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(EngineLoop.DataFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out string v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
		}
	}

	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Mesh : Object
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Vector2 GetTextureOffset(string property)
		{
			return offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero;
		}

		public void SetTextureOffset(string property, Vector2 offset)
		{
			offsets[property] = offset;
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public static class Resources
	{
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>A text file gives a TextAsset; a .json file gives a ScriptableObject whose fields
		/// it sets, sprites as blank placeholders of the names it gives.</summary>
		public static Object Load(string path, Type type)
		{
			string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Folder, path)))
				? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Folder, path)), Path.GetFileName(path) + ".*").FirstOrDefault()
				: null;
			if (file == null)
			{
				return null;
			}
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				return new TextAsset { text = File.ReadAllText(file), name = Path.GetFileName(path) };
			}
			if (!typeof(ScriptableObject).IsAssignableFrom(type))
			{
				return null;
			}
			ScriptableObject so = ScriptableObject.CreateInstance(type);
			so.name = Path.GetFileName(path);
			foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)))
			{
				FieldInfo f = type.GetField(pair.Key);
				f?.SetValue(so, f.FieldType == typeof(Sprite) ? new Sprite(pair.Value) : Convert.ChangeType(pair.Value, f.FieldType));
			}
			return so;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true };
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return EngineLoop.FindAll(type, true).ToArray();
		}
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int value)
		{
			AddField(fieldName, value.ToString());
		}
	}

	/// <summary>A real HTTP request. It is made when the object is made; the coroutine that yields it
	/// goes on the next frame.</summary>
	public class WWW : CustomYieldInstruction
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public string text = string.Empty;
		public string error;
		int frame = Time.frameCount;

		public WWW(string url, WWWForm form = null)
		{
			try
			{
				// The request blocks here for up to five seconds, whereas Unity's WWW downloads in
				// the background while keepWaiting stays true.
				HttpResponseMessage response = form == null
					? client.GetAsync(url).Result
					: client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode)
				{
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		public override bool keepWaiting
		{
			get { return Time.frameCount == frame; }
		}
	}
}
