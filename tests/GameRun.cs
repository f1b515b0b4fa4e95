// Runs the player in-process from a fresh scene, data folder and game server stand-in. Each run
// loads the game's assemblies anew, so the static state of the engine and the game starts clean.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Reflection;
using System.Runtime.Loader;
using GameServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameRun : IDisposable
{
	static string dir = AppContext.BaseDirectory;
	AssemblyLoadContext context = new Isolated();
	StringWriter output = new StringWriter();
	object session;
	public BelviriaGameServer Server;
	int port;
	public string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());

	/// <summary>appVersion null: no server is running.</summary>
	public GameRun(string scene = "Branding", string appVersion = "1.0", string forceUpdate = "0", string prefs = null)
	{
		Directory.CreateDirectory(Data);
		if (prefs != null)
		{
			File.WriteAllText(Path.Combine(Data, "PlayerPrefs.json"), prefs);
		}
		port = 1;
		if (appVersion != null)
		{
			Server = new BelviriaGameServer(appVersion, forceUpdate, null);
			port = Server.Start(0);
		}
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Data);
		Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "test-device");
		Type player = context.LoadFromAssemblyPath(Path.Combine(dir, "Player.dll")).GetType("PlayerSession");
		session = Activator.CreateInstance(player, scene, output);
	}

	/// <summary>Runs the commands, one a line, and gives what the player printed meanwhile; any
	/// error line fails the test.</summary>
	public string Run(string commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string line in commands.Split('\n'))
		{
			session.GetType().GetMethod("Command").Invoke(session, new object[] { line });
		}
		string printed = output.GetStringBuilder().ToString(from, output.GetStringBuilder().Length - from);
		Assert.DoesNotContain("error:", printed);
		return printed;
	}

	/// <summary>Posts a form to the game server, as another player's game would.</summary>
	public void Post(string form)
	{
		using HttpClient client = new HttpClient();
		client.PostAsync("http://127.0.0.1:" + port + "/", new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.EnsureSuccessStatusCode();
	}

	public string Prefs
	{
		get { return File.ReadAllText(Path.Combine(Data, "PlayerPrefs.json")); }
	}

	public bool Ended
	{
		get { return (bool)session.GetType().GetProperty("Ended").GetValue(session); }
	}

	/// <summary>The stand-in class of that name, as the game sees it.</summary>
	public Type Stub(string name)
	{
		return context.Assemblies.SelectMany(a => a.GetTypes()).First(t => t.Name == name);
	}

	class Isolated : AssemblyLoadContext
	{
		public Isolated() : base(true)
		{
		}

		protected override Assembly Load(AssemblyName name)
		{
			return name.Name is "Player" or "Game" or "Stubs" ? LoadFromAssemblyPath(Path.Combine(dir, name.Name + ".dll")) : null;
		}
	}

	public void Dispose()
	{
		session.GetType().GetMethod("Quit").Invoke(session, null);
		Server?.Stop();
		context.Unload();
		Directory.Delete(Data, true);
	}
}
