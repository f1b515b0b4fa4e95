/*
 * Initialises the Facebook SDK in Awake, logs in with the public_profile read permission and
 * passes the login result to the static OnAuthCompleteAction. LoadUserInfo asks the Graph API for
 * the current user's id and name. userInfo stays null until a reply without error arrives, and a
 * failed reply keeps the earlier value.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Facebook log-in and the logged-in user's id and name.
/// </summary>
public class BelviriaServiceFB : BelviriaMonoBehaviour
{
	public class FBUserInfo
	{
		public string Id;
		public string Name;
	}

	public static BelviriaServiceFB core;
	public static System.Action<IResult> OnAuthCompleteAction;

	public FBUserInfo userInfo;

	public bool IsLoggedIn
	{
		get { return FB.IsLoggedIn; }
	}

	void Awake()
	{
		core = this;
		FB.Init();
	}

	public void Login()
	{
		FB.LogInWithReadPermissions(new List<string> { "public_profile" }, OnAuthComplete);
	}

	void OnAuthComplete(ILoginResult result)
	{
		if(OnAuthCompleteAction != null)
		{
			OnAuthCompleteAction(result);
		}
	}

	public void LoadUserInfo()
	{
		FB.API("/me?fields=id,name", HttpMethod.GET, OnUserInfoLoaded);
	}

	void OnUserInfoLoaded(IGraphResult result)
	{
		if(string.IsNullOrEmpty(result.Error))
		{
			userInfo = new FBUserInfo { Id = result.ResultDictionary["id"].ToString(), Name = result.ResultDictionary["name"].ToString() };
		}
	}
}
