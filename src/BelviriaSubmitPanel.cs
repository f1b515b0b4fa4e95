/*
 * Level submission dialog. Opening it pops the panel in and logs an XML rendering of the editor's
 * saved level. FixedUpdate keeps the Facebook, Google and submit buttons in step with both login
 * states. Submitting posts the saved level, object data, movement history and camera size to the
 * server under the Facebook user, then closes the panel at once. The server reply arrives later
 * through OnSubmitLevelFinish, which replaces all dialogs with a result message. Closing the panel
 * always stops the editor's play mode.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using WA; 

public class BelviriaSubmitPanel : MonoBehaviour
{
	public Transform rootPanel;

	public InputField levelNameInputField;

	public Button fbButton;
	public Button googleButton;
 
	public Sprite fbConnectedSprite;
	public Sprite fbDisconnectedSprite;

	public Sprite googleConnectedSprite;
	public Sprite googleDisconnectedSprite;
	public Sprite gameCenterConnectedSprite;
	public Sprite gameCenterDisconnectedSprite;

	public Text submitInfo;
	public Button submitButton; 

	public void Activate()
	{
		gameObject.SetActive(true);
		rootPanel.localPosition = Vector3.zero;
		// The panel starts at 20% scale and springs to full size over 0.8 seconds with an elastic
		// ease.
		rootPanel.localScale = new Vector3(0.2f, 0.2f, 1f);

		rootPanel.DOScale(new Vector3(1f, 1f, 1f), 0.8f).SetEase (Ease.OutElastic, 1.05f, 0f);

		if (BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.fanfareSFX);
		}

		submitInfo.text = "You have to connect into Google Play Games and Facebook to Submit a level";

		float ortoSize = BelviriaPlatformEditor.core.levelCamera.orthographicSize; 
		// The XML uses the same snapshot strings as a submission, wrapped in CDATA, but it is only
		// written to the log.
		string xml = "<Level id=\""+levelNameInputField.text+"\" hint=\""+BelviriaGameMgr.core.GetMovementHistoryData() +"\" ortoSize=\""+ortoSize +"\">\n";
		xml += "<LevelData>\n<![CDATA[\n"+BelviriaPlatformEditor.core.curSavedLevelData +"\n]]>\n</LevelData>\n";
        xml += "<ObjectData>\n<![CDATA[\n" + BelviriaPlatformEditor.core.curSavedObjectData + "\n]]>\n</ObjectData>\n";
		xml += "</Level>";

		Debug.Log(xml); 
	}

	public void Deactivate()
	{
		levelNameInputField.text = string.Empty;
		gameObject.SetActive(false);

		// Stopping rebuilds the level from the editor's snapshot, so closing the panel also resets
		// the play session.
		BelviriaPlatformEditor.core.OnStopTriggered();
	}

	public void OnCancelSubmitTriggered()
	{
		if (BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		} 

		Deactivate();
	}

	public void OnSubmitTriggered()
	{ 

		if (BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		} 

		// A level name is required; an empty one shows a dialog and nothing is sent.
		if (string.IsNullOrEmpty(levelNameInputField.text))
		{
            if (BelviriaDialogController.core != null)
            {
                BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Please Insert your Level Name", 1, null, null, "Ok", "Cancel"); 
            }

			return;
		}

		float ortoSize = BelviriaPlatformEditor.core.levelCamera.orthographicSize; 
		// Fields are joined with colons in this order: level data, object data, movement history,
		// camera size. For example, a size of 7 ends the string with ":7".
		string data = BelviriaPlatformEditor.core.curSavedLevelData + ":" + BelviriaPlatformEditor.core.curSavedObjectData + ":" + BelviriaGameMgr.core.GetMovementHistoryData() + ":" + ortoSize;


        if (BelviriaDialogController.core != null)
        {
            BelviriaDialogController.core.AddDialog(DialogType.Dialog_Loading, string.Empty, "Please Wait\nSubmitting Level...", 0, null, null, "Ok", "Cancel");
        }

        // The handler subscribes before the post and removes itself when called, so each
        // submission gets one reply callback.
        BelviriaMysqlConnector.core.OnSubmitLevelFinish += OnSubmitLevelFinish;
        BelviriaMysqlConnector.core.PostLevelToServer(BelviriaServiceFB.core.userInfo.Id, BelviriaServiceFB.core.userInfo.Name, levelNameInputField.text, data, 0);
		 
		// The panel closes without waiting for the reply; the loading dialog stays up until
		// OnSubmitLevelFinish clears it.
		Deactivate();
        
	}

	/// <summary>
	/// Polls both login states every physics step. Submission is allowed only while Facebook is
	/// logged in with user info loaded and Google Play Games is connected.
	/// </summary>
	void FixedUpdate()
	{
		bool eligibleSubmission = true;

		// On the first tick logged in with user info, while the button is still enabled, any open
		// dialog is cleared, which removes the login wait dialog.
		if (BelviriaServiceFB.core.IsLoggedIn && BelviriaServiceFB.core.userInfo != null)
		{
			fbButton.image.sprite = fbConnectedSprite;
  
            if (fbButton.enabled && BelviriaDialogController.core != null)
            {
                if (BelviriaDialogController.core.GetDialogLength() > 0)
                {
                    BelviriaDialogController.core.RemoveAllDialog();
                }
            }
			fbButton.enabled = false;
		} 
		else
		{
			fbButton.image.sprite = fbDisconnectedSprite;
			fbButton.enabled = true;

			eligibleSubmission = false;
		}


		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			googleButton.image.sprite = googleConnectedSprite;
			// A connected service's button is disabled, so it stays unusable until the connection
			// drops.
			googleButton.enabled = false;
		}
		else
		{ 
			googleButton.image.sprite = googleDisconnectedSprite;
			googleButton.enabled = true;

			eligibleSubmission = false;
		}


        if (eligibleSubmission)
        {
            submitButton.interactable = true;
        } 
        else
        {
            submitButton.interactable = false;
        }
	}

	public void OnFBTriggered()
	{
		// Subscribes to the static auth event before logging in; OnAuth unsubscribes on its first
		// call.
		BelviriaServiceFB.OnAuthCompleteAction += OnAuth;
		BelviriaServiceFB.core.Login();
		 
		if (BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		} 
	}

	public void OnGoogleTriggered()
	{ 
		if (BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}

		BelviriaServiceCenter.core.Connect();  
	}

	void OnAuth(Facebook.Unity.IResult result)
	{ 
		BelviriaServiceFB.OnAuthCompleteAction -= OnAuth;

		if (BelviriaServiceFB.core.IsLoggedIn)
		{
			// Loading user info is what lets FixedUpdate treat the Facebook side as connected.
			BelviriaServiceFB.core.LoadUserInfo();
		} 
	}
 
	void OnSubmitLevelFinish(BelviriaXML xmlDoc)
	{
        BelviriaMysqlConnector.core.OnSubmitLevelFinish -= OnSubmitLevelFinish;

        if (xmlDoc != null)
        {
            // Reads the error attribute of the first Data node. "0" means success, and any other
            // value is shown as the error code.
            BelviriaXMLNode node = new BelviriaXMLNode(xmlDoc.SelectNodes("Data")[0]);

            if (node != null)
            {
                string error = node.GetAttributes("error");
                if (error == "0")
                {
                    if (BelviriaDialogController.core != null)
                    {
                        BelviriaDialogController.core.RemoveAllDialog();
                        BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Your level has been submitted!", 1, null, null, "Ok", "Cancel");

						if (BelviriaServiceCenter.core != null)
						{
							// The achievement is reported only when the dialog controller exists.
							BelviriaServiceCenter.core.ReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
						}
                    }
                }
                else
                {
                    if (BelviriaDialogController.core != null)
                    {
                        BelviriaDialogController.core.RemoveAllDialog();
                        BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Submit failed!\nError Code : " + error, 1, null, null, "Ok", "Cancel");
                    }
                }
            } 
        }
        else
        {
            // A null reply is treated as a network failure.
            if (BelviriaDialogController.core != null)
            {
                BelviriaDialogController.core.RemoveAllDialog();
				BelviriaDialogController.core.AddDialog(DialogType.Dialog_Ok, string.Empty, "Submit failed!\nPlease check your internet connection.", 1, null, null, "Ok", "Cancel");
            }
        }
        
		if (BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}
	}
}
