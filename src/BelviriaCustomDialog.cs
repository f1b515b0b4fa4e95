/*
 * Shows a dialog by popping its panel in with an elastic scale tween and hides it instantly,
 * switching an optional overlay along with it.
 */
using UnityEngine;
using DG.Tweening;

public class BelviriaCustomDialog : MonoBehaviour
{
	public GameObject overlay;
	public bool IsShowing;
	public Transform rootPanel;
	public bool showOverlay;
	
	public virtual void Activate()
	{
		if( showOverlay ){overlay.SetActive( true );}
		IsShowing = true;
		// Reset before every show so the pop always starts from 20% scale.
		rootPanel.localScale = new Vector3( 0.2f, 0.2f, 1.0f );
		gameObject.SetActive( true );
		rootPanel.DOScale( Vector3.one, 0.8f ).SetEase( Ease.OutElastic, 1.05f, 0.0f );
	}
	
	public virtual void Deactivate()
	{
		if( showOverlay ){overlay.SetActive( false );}
		gameObject.SetActive( false );
		IsShowing = false;
	}
}
