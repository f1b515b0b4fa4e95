// The player: does the Unity player's part for the game. It builds the scenes, runs frames at a fixed
// step and takes the commands of the README, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Wires the engine loop to an output and a data folder, registers three loadable scenes, builds
/// the persistent objects and loads the start scene; Run then feeds input lines to Command until
/// input ends or a quit is requested.
/// </summary>
public class PlayerSession
{
	/// <summary>
	/// FindType searches these assemblies in this order (game types first, then engine types) and
	/// takes the first short-name match, so a game type shadows an engine type of the same name.
	/// </summary>
	static Assembly[] assemblies = { typeof(MainMenu).Assembly, typeof(GameObject).Assembly };

	public PlayerSession(string scene, TextWriter output)
	{
		EngineLoop.Out = output;
		// An unset GAME_DATA_DIR falls back to the relative folder "data".
		EngineLoop.DataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "data";
		EngineLoop.RegisterScene("Branding", Scenes.Branding);
		EngineLoop.RegisterScene("MainMenu", Scenes.MainMenu);
		EngineLoop.RegisterScene("LevelEditor", Scenes.LevelEditor);
		// Scenes.MainMenu and Scenes.LevelEditor read prefab fields that Persistent's build step
		// assigns, so this call has to come before LoadScene.
		EngineLoop.Build(Scenes.Persistent);
		EngineLoop.LoadScene(scene);
	}

	/// <summary>
	/// Reads the engine's flag, so anything that sets EngineLoop.quitRequested ends the session,
	/// not only the quit command.
	/// </summary>
	public bool Ended
	{
		get { return EngineLoop.quitRequested; }
	}

	public void Run(TextReader input)
	{
		string line;
		// Command catches its own failures, so a bad line is reported and the next line is still
		// read.
		while (!Ended && (line = input.ReadLine()) != null)
		{
			Command(line);
		}
		Quit();
	}

	public void Quit()
	{
		// The flag is set before Shutdown, so Ended is already true while shutdown runs.
		EngineLoop.quitRequested = true;
		EngineLoop.Shutdown();
	}

	void Frames(float seconds)
	{
		// The frame count is seconds divided by the step, rounded: with a 0.02 step, "wait 1" runs
		// 50 frames and "wait 0.005" runs none; the loop also stops early once a frame ends the
		// session.
		for (int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0 && !Ended; i--)
		{
			EngineLoop.Frame();
		}
	}

	/// <summary>
	/// One press takes two frames: down at 'at', then up at 'releaseAt', so moving between the two
	/// reads as a drag.
	/// </summary>
	void Press(KeyCode key, Vector3 at, Vector3 releaseAt)
	{
		Input.mousePosition = at;
		Input.Press(key);
		Frames(Time.deltaTime);
		Input.mousePosition = releaseAt;
		Input.Release(key);
		Frames(Time.deltaTime);
	}

	public void Command(string line)
	{
		// A '#' starts a comment only at line start or after whitespace, so "click Unit#2" keeps
		// its index while "wait 1 # pause" loses the tail; the rest is split into a command word
		// and its argument text.
		string[] words = System.Text.RegularExpressions.Regex.Replace(line, @"(^|\s)#.*", "").Trim().Split(' ', 2);
		// Blank lines, comment-only lines and every line after a quit are skipped.
		if (Ended || words[0] == "")
		{
			return;
		}
		string rest = words.Length > 1 ? words[1].Trim() : "";
		try
		{
			Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f);
			switch (words[0])
			{
				case "wait": Frames(Number(rest)); break;
				case "call": Call(rest); break;
				case "type": Type(rest); break;
				// Pressing at the current pointer position leaves the pointer where it is; an
				// unknown key name makes Enum.Parse throw, and the failure is reported below.
				case "key": Press(Enum.Parse<KeyCode>(rest), Input.mousePosition, Input.mousePosition); break;
				case "swipe":
					// Any word other than left, right or up swipes down; the drag runs 300 pixels
					// from the screen centre.
					Vector3 way = rest == "left" ? Vector3.left : rest == "right" ? Vector3.right : rest == "up" ? Vector3.up : Vector3.down;
					Press(KeyCode.Mouse0, centre, centre + way * 300f);
					break;
				case "click":
					string[] xy = rest.Split(' ');
					// Two words are screen coordinates, as in "click 100 200"; anything else is a
					// T or T#N spec whose object's world position is projected through the main
					// camera.
					Vector3 at = xy.Length == 2 ? new Vector3(Number(xy[0]), Number(xy[1])) : Camera.main.WorldToScreenPoint(((Component)Find(rest)).transform.position);
					Press(KeyCode.Mouse0, at, at);
					break;
				case "look": Look(rest); break;
				case "pause":
					EngineLoop.SendAll("OnApplicationPause", true);
					// Both calls run with no frame between them.
					EngineLoop.SendAll("OnApplicationPause", false);
					break;
				case "quit": Quit(); break;
				default: throw new ArgumentException("unknown command " + words[0]);
			}
		}
		catch (Exception e)
		{
			// Reflection's Invoke wraps an exception thrown by the called method, so the inner one
			// is unwrapped to report the game's own error.
			EngineLoop.Report(e is TargetInvocationException ? e.InnerException : e);
		}
	}

	static float Number(string text)
	{
		// The invariant culture makes "0.5" parse the same under any system locale; bad text
		// throws and is reported by Command.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static Type FindType(string name)
	{
		// Scans every type of both assemblies on each call.
		return assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name)
			?? throw new ArgumentException("no type " + name);
	}

	/// <summary>T or T#N: the N-th (from 1) instance of T in the scene, active or not.</summary>
	static UnityEngine.Object Find(string spec)
	{
		string[] parts = spec.Split('#');
		// A spec without '#' means the first instance, so "Unit" and "Unit#1" pick the same
		// object; a non-numeric N makes int.Parse throw.
		int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
		// Includes inactive objects, and the order of this array decides which object is the N-th.
		UnityEngine.Object[] all = Resources.FindObjectsOfTypeAll(FindType(parts[0]));
		return all.Length >= n ? all[n - 1] : throw new ArgumentException("no " + spec);
	}

	static void Call(string spec)
	{
		string[] words = spec.Split(' ', 2);
		// The text after the last dot is the method name and the text before it is the Find spec,
		// as in "Unit#2.SetText hello".
		int dot = words[0].LastIndexOf('.');
		object target = Find(words[0].Substring(0, dot));
		string name = words[0].Substring(dot + 1);
		string args = words.Length > 1 ? words[1].Trim() : "";
		// Overloads are tried in the order GetMethods returns them, and the first whose parameters
		// accept the arguments is invoked; only public methods are candidates.
		foreach (MethodInfo m in target.GetType().GetMethods().Where(m => m.Name == name))
		{
			object[] values = Arguments(m.GetParameters(), args);
			if (values != null)
			{
				m.Invoke(target, values);
				return;
			}
		}
		throw new ArgumentException("no method " + name + " for " + args);
	}

	/// <summary>Each argument is a number, true/false, T#N, or, for the last parameter, the rest of
	/// the line as text. Null when they don't fit the parameters.</summary>
	static object[] Arguments(ParameterInfo[] parameters, string args)
	{
		object[] values = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++)
		{
			ParameterInfo p = parameters[i];
			// Once the words run out, every remaining parameter must be optional and takes its
			// default value.
			if (args == "")
			{
				if (!p.IsOptional)
				{
					return null;
				}
				values[i] = p.DefaultValue;
				continue;
			}
			string[] split = args.Split(' ', 2);
			// A string in the last position takes all remaining text, spaces included, so "Hello
			// big world" reaches SetText whole; any other parameter takes a single word.
			string word = p.ParameterType == typeof(string) && i == parameters.Length - 1 ? args : split[0];
			// When the word consumed all of args, nothing is left; otherwise the text after the
			// first space moves on to the next parameter.
			args = word == args ? "" : split[1].Trim();
			if (p.ParameterType == typeof(string))
			{
				values[i] = word;
			}
			else if (p.ParameterType == typeof(bool) && bool.TryParse(word, out bool b))
			{
				values[i] = b;
			}
			else if ((p.ParameterType == typeof(int) || p.ParameterType == typeof(float)) && float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
			{
				// Ints are parsed as floats and then converted with rounding, so "3" gives 3 and
				// "2.6" gives 3.
				values[i] = Convert.ChangeType(f, p.ParameterType);
			}
			else if (typeof(UnityEngine.Object).IsAssignableFrom(p.ParameterType) && word.Contains('#'))
			{
				values[i] = Find(word);
			}
			else
			{
				return null;
			}
		}
		// Words left over mean too many arguments, and the overload is refused.
		return args == "" ? values : null;
	}

	static void Type(string spec)
	{
		string[] words = spec.Split(' ', 2);
		int dot = words[0].LastIndexOf('.');
		object target = Find(words[0].Substring(0, dot));
		// The public field named after the last dot has to hold an InputField; the text after the
		// first space is set on it as is, and no text clears it.
		InputField field = (InputField)target.GetType().GetField(words[0].Substring(dot + 1)).GetValue(target);
		field.text = words.Length > 1 ? words[1] : "";
	}

	static string PathOf(Transform t)
	{
		// Builds the names from root to leaf, as in "Canvas/MainMenu/mainPanel/Play".
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	static string Colour(Color c)
	{
		// White is left out so that only tinted objects carry a colour in Look's output.
		return c == Color.white ? "" : " " + c;
	}

	/// <summary>What the screen shows: each active object with a text, sprite, colour or button.</summary>
	static void Look(string under)
	{
		// With a spec, output is limited to objects whose path starts with the path of that spec's
		// object.
		GameObject root = under == "" ? null : ((Component)Find(under)).gameObject;
		foreach (GameObject g in Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>())
		{
			if (!g.activeInHierarchy || root != null && !PathOf(g.transform).StartsWith(PathOf(root.transform)))
			{
				continue;
			}
			List<string> shown = new List<string>();
			// The filter keeps only the object's own components; its children get their own lines
			// later in the loop.
			foreach (Component c in g.GetComponentsInChildren<Component>().Where(c => c.gameObject == g))
			{
				// The chain is else-if, so each component adds at most one entry; an empty text,
				// or a white image with no sprite, adds nothing.
				if (c is Text text && text.enabled && text.text != "")
				{
					shown.Add("\"" + text.text.Replace("\n", "\\n") + "\"" + Colour(text.color));
				}
				else if (c is Image image && image.enabled && (image.sprite != null || image.color != Color.white))
				{
					// A fill below 1 and a non-zero texture offset are added only when present;
					// the fill is printed with two decimals, as in "fill 0.50".
					shown.Add("image " + (image.sprite != null ? image.sprite.name : "") + Colour(image.color) + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "")
						+ (image.material.GetTextureOffset("_MainTex") != Vector2.zero ? " offset " + image.material.GetTextureOffset("_MainTex") : ""));
				}
				else if (c is SpriteRenderer sprite && sprite.enabled && sprite.sprite != null)
				{
					shown.Add("sprite " + sprite.sprite.name + Colour(sprite.color));
				}
				else if (c is Button button)
				{
					shown.Add(button.interactable && button.enabled ? "button" : "button off");
				}
				else if (c is CanvasGroup group && group.alpha < 1)
				{
					shown.Add("alpha " + group.alpha.ToString("0.00", CultureInfo.InvariantCulture));
				}
			}
			if (shown.Count > 0)
			{
				// One line per object in the form "path = entry, entry"; objects with no entries
				// print nothing.
				EngineLoop.Out.WriteLine(PathOf(g.transform) + " = " + string.Join(", ", shown));
			}
		}
		foreach (AudioSource source in Resources.FindObjectsOfTypeAll(typeof(AudioSource)).Cast<AudioSource>())
		{
			// Only sources that are playing on active objects are listed, each with its clip name
			// and volume.
			if (source.isPlaying && source.gameObject.activeInHierarchy)
			{
				EngineLoop.Out.WriteLine("music: " + source.clip.name + " volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture));
			}
		}
		// Prints SceneKit's shared mixer, the one that SceneKit's fill places in every unset
		// AudioMixer field.
		EngineLoop.Out.WriteLine("mixer: " + string.Join(", ", SceneKit.mixer.parameters.Select(p => p.Key + " " + p.Value)));
	}
}
