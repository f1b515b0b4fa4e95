// Stand-in for the Facebook SDK (Facebook.Unity): the log-in of a local user whose id and name come
// from the settings GAME_FB_USER_ID and GAME_FB_USER_NAME. No network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET, POST
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
	}

	public static class FB
	{
		public static bool IsLoggedIn { get; private set; }

		public static void Init(Action onInitComplete = null)
		{
			onInitComplete?.Invoke();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			// Permissions are ignored and log-in always succeeds at once, with no dialog, cancel
			// or error as in the SDK.
			IsLoggedIn = true;
			Debug.Log("facebook: logged in as " + Setting("GAME_FB_USER_NAME", "Player"));
			callback?.Invoke(new Result());
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Result result = new Result();
			// Only queries starting with /me are answered, from settings; the SDK would send a
			// Graph API request.
			if (IsLoggedIn && query.StartsWith("/me"))
			{
				result.ResultDictionary["id"] = Setting("GAME_FB_USER_ID", "1000");
				result.ResultDictionary["name"] = Setting("GAME_FB_USER_NAME", "Player");
			}
			else
			{
				result.Error = "not logged in";
			}
			callback?.Invoke(result);
		}

		static string Setting(string name, string fallback)
		{
			return Environment.GetEnvironmentVariable(name) ?? fallback;
		}
	}
}
