// Stand-in for the game's online server (the connector's backend), not the real server.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;

namespace GameServer
{
	public class BelviriaGameServer
	{
		public class LevelEntry
		{
			public string userId { get; set; }
			public string userName { get; set; }
			public string levelName { get; set; }
			public string data { get; set; }
			public string type { get; set; }
		}

		public class PlayerEntry
		{
			public string charData { get; set; }
			public string premiumUser { get; set; }
		}

		public class State
		{
			public List<LevelEntry> levels { get; set; } = new List<LevelEntry>();
			public Dictionary<string, PlayerEntry> players { get; set; } = new Dictionary<string, PlayerEntry>();
		}

		readonly string appVersion;
		readonly string forceUpdate;
		readonly string stateFile;
		readonly string news;
		readonly object stateLock = new object();
		State state = new State();
		HttpListener listener;

		public BelviriaGameServer( string appVersion, string forceUpdate, string stateFile )
		{
			this.appVersion = appVersion ?? "";
			this.forceUpdate = forceUpdate ?? "";
			this.stateFile = string.IsNullOrEmpty( stateFile ) ? null : stateFile;
			news = Environment.GetEnvironmentVariable( "GAME_NEWS" ) ?? "Welcome";
			if( this.stateFile != null && File.Exists( this.stateFile ) )
			{
				state = JsonSerializer.Deserialize<State>( File.ReadAllText( this.stateFile ) ) ?? new State();
			}
		}

		public int Start( int port )
		{
			if( port == 0 )
			{
				TcpListener probe = new TcpListener( IPAddress.Loopback, 0 );
				probe.Start();
				port = ( (IPEndPoint)probe.LocalEndpoint ).Port;
				probe.Stop();
			}
			listener = new HttpListener();
			listener.Prefixes.Add( "http://127.0.0.1:" + port + "/" );
			listener.Start();
			HttpListener l = listener;
			Task.Run( () => Serve( l ) );
			return port;
		}

		public void Stop()
		{
			if( listener != null )
			{
				listener.Close();
				listener = null;
			}
		}

		void Serve( HttpListener l )
		{
			while( l.IsListening )
			{
				HttpListenerContext ctx;
				try
				{
					ctx = l.GetContext();
				}
				catch( Exception )
				{
					return;
				}
				Task.Run( () => Answer( ctx ) );
			}
		}

		void Answer( HttpListenerContext ctx )
		{
			try
			{
				string body = "";
				if( ctx.Request.HasEntityBody )
				{
					using( StreamReader reader = new StreamReader( ctx.Request.InputStream, Encoding.UTF8 ) )
					{
						body = reader.ReadToEnd();
					}
				}
				NameValueCollection form = HttpUtility.ParseQueryString( body.Length > 0 ? body : ctx.Request.Url.Query );
				byte[] bytes = Encoding.UTF8.GetBytes( Handle( form ).ToString( SaveOptions.DisableFormatting ) );
				ctx.Response.ContentType = "text/xml; charset=utf-8";
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write( bytes, 0, bytes.Length );
				ctx.Response.Close();
			}
			catch( Exception )
			{
				ctx.Response.Abort();
			}
		}

		static XElement Reply( string error )
		{
			return new XElement( "Data", new XAttribute( "error", error ) );
		}

		XElement Handle( NameValueCollection f )
		{
			lock( stateLock )
			{
				switch( f["action"] )
				{
				case "get_constant":
					XElement c = Reply( "0" );
					c.Add( new XAttribute( "app_version", appVersion ), new XAttribute( "force_update", forceUpdate ), new XAttribute( "news", news ) );
					return c;
				case "submit_level":
					if( string.IsNullOrEmpty( f["levelName"] ) || string.IsNullOrEmpty( f["data"] ) )
					{
						return Reply( "2" );
					}
					state.levels.Add( new LevelEntry { userId = f["userId"] ?? "", userName = f["userName"] ?? "", levelName = f["levelName"], data = f["data"], type = f["type"] ?? "" } );
					Save();
					return Reply( "0" );
				case "get_levels":
					XElement list = Reply( "0" );
					foreach( LevelEntry e in state.levels )
					{
						list.Add( new XElement( "Level", new XAttribute( "userId", e.userId ?? "" ), new XAttribute( "userName", e.userName ?? "" ),
							new XAttribute( "levelName", e.levelName ?? "" ), new XAttribute( "data", e.data ?? "" ), new XAttribute( "type", e.type ?? "" ) ) );
					}
					return list;
				case "post_data":
					if( string.IsNullOrEmpty( f["deviceId"] ) )
					{
						return Reply( "3" );
					}
					state.players[f["deviceId"]] = new PlayerEntry { charData = f["charData"] ?? "", premiumUser = f["premiumUser"] ?? "0" };
					Save();
					return Reply( "0" );
				case "get_data":
					PlayerEntry p;
					state.players.TryGetValue( f["deviceId"] ?? "", out p );
					XElement d = Reply( "0" );
					d.Add( new XAttribute( "charData", p?.charData ?? "" ), new XAttribute( "premiumUser", p?.premiumUser ?? "0" ) );
					return d;
				default:
					return Reply( "1" );
				}
			}
		}

		void Save()
		{
			if( stateFile != null )
			{
				File.WriteAllText( stateFile, JsonSerializer.Serialize( state ) );
			}
		}

		public static void Main( string[] args )
		{
			string portText = Environment.GetEnvironmentVariable( "GAME_SERVER_PORT" );
			int port = string.IsNullOrEmpty( portText ) ? 8787 : int.Parse( portText );
			string version = Environment.GetEnvironmentVariable( "GAME_APP_VERSION" );
			string force = Environment.GetEnvironmentVariable( "GAME_FORCE_UPDATE" );
			BelviriaGameServer server = new BelviriaGameServer( string.IsNullOrEmpty( version ) ? "1.0" : version,
				string.IsNullOrEmpty( force ) ? "0" : force, Environment.GetEnvironmentVariable( "GAME_SERVER_STATE" ) );
			port = server.Start( port );
			Console.WriteLine( "game server on http://127.0.0.1:" + port + "/" );
			Thread.Sleep( Timeout.Infinite );
		}
	}
}
