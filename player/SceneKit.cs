// The player's scene helper: makes objects as a scene file holds them, and fills a component's unset
// public fields by type, as Unity gives them: a new child for engine types, the scene's one instance
// for the game's own types, a blank placeholder for art and sound, empty arrays and "" strings.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

static class SceneKit
{
	public static AudioMixer mixer = new AudioMixer { name = "MasterMixer" };

	public static GameObject Go(string name, Transform parent, bool active = true, params Type[] types)
	{
		GameObject go = new GameObject(name, types);
		go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Go(name, parent, active, typeof(T)).GetComponent<T>();
	}

	/// <summary>A button: a Button with its Image, and a label when given.</summary>
	public static Button Btn(string name, Transform parent, string label = null)
	{
		Button b = Go(name, parent, true, typeof(Image), typeof(Button)).GetComponent<Button>();
		b.image.sprite = new Sprite(name);
		if (label != null)
		{
			Add<Text>("label", b.transform).text = label;
		}
		return b;
	}

	public static void FillScene()
	{
		foreach (MonoBehaviour m in Resources.FindObjectsOfTypeAll(typeof(MonoBehaviour)).Cast<MonoBehaviour>().ToList())
		{
			Fill(m);
		}
	}

	public static void FillTree(GameObject root)
	{
		foreach (MonoBehaviour m in root.GetComponentsInChildren<MonoBehaviour>(true))
		{
			Fill(m);
		}
	}

	static void Fill(MonoBehaviour m)
	{
		if (m.GetType().Namespace != null)
		{
			return;
		}
		foreach (FieldInfo f in m.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			object value = f.GetValue(m);
			if (value != null && !(value is UnityEngine.Object o && o == null))
			{
				continue;
			}
			if (t == typeof(string))
			{
				value = string.Empty;
			}
			else if (t.IsArray)
			{
				value = Array.CreateInstance(t.GetElementType(), 0);
			}
			else if (typeof(IList).IsAssignableFrom(t))
			{
				value = Activator.CreateInstance(t);
			}
			else if (t == typeof(AudioMixer))
			{
				value = mixer;
			}
			else if (t == typeof(Sprite) || t == typeof(AudioClip))
			{
				value = Activator.CreateInstance(t, f.Name);
			}
			else if (t == typeof(Texture2D) || t == typeof(Material))
			{
				value = Activator.CreateInstance(t);
			}
			else if (t == typeof(GameObject))
			{
				value = Go(f.Name, m.transform);
			}
			else if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && typeof(Component).IsAssignableFrom(t))
			{
				GameObject child = Go(f.Name, m.transform, true, t == typeof(Button) ? new[] { typeof(Image), t } : new[] { t });
				value = child.GetComponent(t);
			}
			else if (typeof(MonoBehaviour).IsAssignableFrom(t))
			{
				value = Resources.FindObjectsOfTypeAll(t).FirstOrDefault();
			}
			else
			{
				continue;
			}
			f.SetValue(m, value);
		}
	}
}
