/*
 * Sends each request to one server address as a form post with an action field, running it as a
 * coroutine. It turns the reply text into a BelviriaXML. Each request method passes a callback
 * that reads the matching event only when the reply arrives, so handlers attached after the call
 * still receive it. A failed request or unparseable reply reaches the handler as null, and
 * PostDataToServer passes no callback.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Talks to the game server. Each reply comes to its event as a BelviriaXML, or as null when the
/// server can't be reached. The address is the GAME_SERVER_URL setting.
/// </summary>
public class BelviriaMysqlConnector : BelviriaMonoBehaviour
{
	public static BelviriaMysqlConnector core;

	public System.Action<BelviriaXML> OnGetConstantFinish;
	public System.Action<BelviriaXML> OnSubmitLevelFinish;
	public System.Action<BelviriaXML> OnGetCharacterDataFinish;
	public System.Action<BelviriaXML> OnGetLevelsFinish;

	public string serverUrl = "http://127.0.0.1:8787/";

	void Awake()
	{
		core = this;
		// The environment variable wins when set; otherwise the inspector value stays.
		serverUrl = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? serverUrl;
	}

	public void GetConstantFromServer()
	{
		// The ?. skips the call when no handler is attached.
		StartCoroutine(SendToServer(NewForm("get_constant"), xml => OnGetConstantFinish?.Invoke(xml)));
	}

	public void PostLevelToServer(string userId, string userName, string levelName, string data, int type)
	{
		WWWForm form = NewForm("submit_level");
		form.AddField("userId", userId);
		form.AddField("userName", userName);
		form.AddField("levelName", levelName);
		form.AddField("data", data);
		form.AddField("type", type);
		StartCoroutine(SendToServer(form, xml => OnSubmitLevelFinish?.Invoke(xml)));
	}

	public void GetLevelsFromServer()
	{
		StartCoroutine(SendToServer(NewForm("get_levels"), xml => OnGetLevelsFinish?.Invoke(xml)));
	}

	public void GetDataFromServer()
	{
		WWWForm form = NewForm("get_data");
		// The device id ties the stored character data to this device.
		form.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
		StartCoroutine(SendToServer(form, xml => OnGetCharacterDataFinish?.Invoke(xml)));
	}

	/// <summary>
	/// Posts the characters owned, as "id:1,id:0", and the premium flag.
	/// </summary>
	public void PostDataToServer()
	{
		BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();

		WWWForm form = NewForm("post_data");
		form.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
		// Sends one id:flag pair per character, for example "unit01:1,unit02:0".
		form.AddField("charData", string.Join(",", playerData.characterDatas.Select(c => c.id + ":" + (c.owned ? 1 : 0))));
		form.AddField("premiumUser", playerData.premiumUser ? 1 : 0);
		StartCoroutine(SendToServer(form, null));
	}

	WWWForm NewForm(string action)
	{
		WWWForm form = new WWWForm();
		form.AddField("action", action);
		return form;
	}

	IEnumerator SendToServer(WWWForm form, System.Action<BelviriaXML> callback)
	{
		// Passing a form makes this a POST request. The coroutine resumes once the request
		// completes.
		WWW www = new WWW(serverUrl, form);
		yield return www;

		BelviriaXML xml = null;
		if(string.IsNullOrEmpty(www.error))
		{
			// Malformed XML is caught and reported as null, the same as a network error.
			try
			{
				xml = new BelviriaXML(www.text);
			}
			catch(System.Xml.XmlException)
			{
				xml = null;
			}
		}
		else if(BelviriaGameData.showLogs)
		{
			Debug.Log("Server error : " + www.error);
		}

		if(callback != null)
		{
			callback(xml);
		}
	}
}
