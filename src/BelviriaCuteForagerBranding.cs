/*
 * Plays the splash logo fade, then fades the screen in, applies the saved music setting, starts
 * the menu music and asks the server for the current app version. A version newer than
 * GAME_VERSION raises an optional or a mandatory update dialog. Otherwise, or when no reply comes
 * within five seconds, the next scene loads. nextSceneLoaded and removing the server listener keep
 * the timeout and a late reply from both loading the scene.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Audio;

public class BelviriaCuteForagerBranding : BelviriaBranding
{
	public Image vellavexLogo;
	public AudioMixer audioMixer;

	bool nextSceneLoaded;
	
	public override void StartSequence()
	{
		// Blocks the menu escape button while the splash runs.
		BelviriaMenu.freezeEscapeBtn = true;
		nextSceneLoaded = false;
		ExecuteSequence();
	}
	
	void CheckVersionFinish(BelviriaXML xmlDoc)
	{
		// The server answered, so the five-second fallback is no longer needed.
		if( IsInvoking( "LoadNextScene" ) )
		{
			CancelInvoke( "LoadNextScene" );
		}
		
		BelviriaMysqlConnector.core.OnGetConstantFinish -= CheckVersionFinish;
		
		// The timeout already loaded the scene, so a late reply is ignored.
		if( nextSceneLoaded ){return;}
		
		if( xmlDoc != null )
		{
			BelviriaXMLNode parentNode = new BelviriaXMLNode( xmlDoc.SelectNodes( "Data" )[0] );
	    	
			if( parentNode != null )
		    {
			    //GET ERROR
			    string error = parentNode.GetAttributes( "error" );
	    	
			    if( error == "0" )
			    {
			    	float appVersion = float.Parse( parentNode.GetAttributes( "app_version" ), CultureInfo.InvariantCulture );
			    	bool forceUpdate = parentNode.GetAttributes( "force_update" ) == "1" ? true:false;
			    	string news = parentNode.GetAttributes( "news" );
			    	
			    	if( BelviriaGameData.showLogs ){Debug.Log( appVersion + " - " + forceUpdate + " - " + news );}
	    	
			    	// Example: app_version 1.2 against GAME_VERSION 1.1 with force_update 0 shows
			    	// the Ok/Cancel dialog, and Cancel continues to the next scene.
			    	if( appVersion > BelviriaGameData.GAME_VERSION && !forceUpdate )
	    			{
		    			BelviriaDialogController.core.AddDialog( DialogType.Dialog_OkCancel, string.Empty, "Game Update Available.\nUpdate Now?", 2, UpdateConfirm, LoadNextScene, "Ok", "Cancel" );
		    			if( BelviriaResource.instance != null ){BelviriaResource.instance.PlaySelectSFX();}
		    		}
		    		else if( appVersion > BelviriaGameData.GAME_VERSION && forceUpdate )
	    			{
		    			// No cancel action is passed, so from this dialog the player can only
		    			// update.
		    			BelviriaDialogController.core.AddDialog( DialogType.Dialog_Ok, string.Empty, "Urgent Update Detected.\nPlease Update the Game.", 1, UpdateConfirm, null, "Ok", "Cancel" );
		    			if( BelviriaResource.instance != null ){BelviriaResource.instance.PlaySelectSFX();}
		    		}
		    		else{LoadNextScene();}
	    		}
	    		else{LoadNextScene();}
	    	}
	    	else{LoadNextScene();}
		}
	    else{LoadNextScene();}
	}
	
	void UpdateConfirm()
	{
		string appUrl = "market://details?id=com.example.cuteforager";
		
		Application.OpenURL( appUrl );
		Application.Quit();
	}
	
	void ExecuteSequence()
	{
		Sequence brandSequence = DOTween.Sequence();
		brandSequence.OnStepComplete( BrandFinish );
		// The timing fields come from the base class: wait, fade the logo in, hold for showDelay,
		// then fade it out.
		brandSequence.PrependInterval( preBrandDelay );
		brandSequence.Append( vellavexLogo.DOFade( 1.0f, fadeInDelay ) );
		brandSequence.Append( vellavexLogo.DOFade( 0.0f, fadeOutDelay ).SetDelay( showDelay ) );
	}
	
	protected override void BrandFinish()
	{
		// Frees the brand texture and the cover before fading, and only when a next scene is set.
		if( NextScene != string.Empty )
		{
			if( curBrandTexture != null ){Destroy( curBrandTexture );}
			if( sceneCover != null ){sceneCover.Hide();}
			sceneCover = null;
			curBrandTexture = null;
			BelviriaSPTransition.core.FadeIn( true, FadeInFinish );
			
			bool musOn = true;
			if( BelviriaSavePref.HasKey( "_MusicSetting" ) )
			{
				musOn = BelviriaSavePref.LoadBool( "_MusicSetting" );
			}
			
			
			// 0 dB when music is on and -80 dB when it is off. Music counts as on when no setting
			// is saved.
			if( musOn )
				audioMixer.SetFloat( "Volume", 0);
			else
				audioMixer.SetFloat( "Volume", -80);
			
			if( BelviriaResource.instance != null ){BelviriaResource.instance.PlayBGM( BelviriaResource.instance.mainMenuBGM );}
		}
	}
	
	void FadeInFinish()
	{
		
		// Fallback timer so the game still moves on if the server never answers.
		Invoke( "LoadNextScene", 5.0f );
		BelviriaMysqlConnector.core.OnGetConstantFinish += CheckVersionFinish;
		BelviriaMysqlConnector.core.GetConstantFromServer();
	}
	
	void LoadNextScene()
	{
		if( nextSceneLoaded ){return;}
		nextSceneLoaded = true;
		// Drop the listener so a later server reply cannot reach CheckVersionFinish.
		BelviriaMysqlConnector.core.OnGetConstantFinish -= CheckVersionFinish;
		Application.LoadLevel( NextScene );
		StartLoading();
		Invoke( "ActivateGameCenter", 0.15f );
	}
	
	void ActivateGameCenter()
	{
		BelviriaServiceCenter.core.Activate();
	}
	
	void StartLoading()
	{
		BelviriaSPTransition.core.StartLoading( LoadingFinish );
	}
	
	void LoadingFinish()
	{
		DisableLoadingGO();
		ChangeNextScene();
	}
	
	void DisableLoadingGO()
	{
	}
	
	void ChangeNextScene()
	{
		if( MainMenu.core == null )
		{
			BelviriaSPTransition.core.FadeOut( null );
		}
		else
		{
			BelviriaSPTransition.core.FadeOut( MainMenu.core.Activate );
		}
		
		// The splash object removes itself once the fade-out has been handed to the transition.
		Destroy( gameObject );
	}
}
