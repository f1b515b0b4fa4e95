// Stand-in for UnityEngine.UI, UnityEngine.Audio, UnityEngine.EventSystems and
// UnityEngine.Advertisements: plain state that the player prints with `look`. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>
		/// Does nothing and leaves isPlaying unchanged, whereas Unity plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot)
		{
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		public Dictionary<string, float> parameters = new Dictionary<string, float>();

		/// <summary>
		/// Stores any name and returns true, whereas Unity returns false for a parameter the mixer
		/// does not expose.
		/// </summary>
		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return parameters.TryGetValue(name, out value);
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		Material ownMaterial;

		public Material material
		{
			get { return ownMaterial ?? (ownMaterial = new Material()); }
			set { ownMaterial = value; }
		}

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1f;

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;

		public Image image
		{
			get { return GetComponent<Image>(); }
		}
	}

	public class Button : Selectable
	{
	}

	public class InputField : Selectable
	{
		public string text = string.Empty;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	public class ScrollRect : Behaviour
	{
		public Vector2 normalizedPosition;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public static EventSystem current;

		void Awake()
		{
			current = this;
		}

		/// <summary>The player's clicks are never over the UI: its buttons are pressed with `call`.</summary>
		public bool IsPointerOverGameObject()
		{
			return false;
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed, Skipped, Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	/// <summary>Stand-in for the ads SDK: an ad is always ready, and showing it finishes it.</summary>
	public static class Advertisement
	{
		public static bool IsReady(string placementId = null)
		{
			return true;
		}

		public static void Show(string placementId = null, ShowOptions options = null)
		{
			Debug.Log("ad shown: " + (string.IsNullOrEmpty(placementId) ? "video" : placementId));
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
