/*
 * Toggles all mixed audio between full volume and silence. Start shows the saved on/off state on
 * the button, and Triggered flips it, swaps the sprite, sets the mixer's exposed Volume parameter
 * and saves the choice under the key Start reads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SoundONOFF : BelviriaMonoBehaviour
{
    public AudioMixer audioMixer;
    public Sprite soundONSprite;
    public Sprite soundOFFSprite;
    public Button source;

    private bool IsSoundON = true;

    void Start()
    {
        // The setting saved by Triggered; the branding scene set the mixer from it at boot.
        IsSoundON = BelviriaSavePref.LoadBool("_MusicSetting", true);
        source.image.sprite = IsSoundON ? soundONSprite : soundOFFSprite;
    }

    public void Triggered()
    {
        if (IsSoundON)
        {
            IsSoundON = false;
            source.image.sprite = soundOFFSprite;
            // -80 dB is the bottom of the mixer's range and mutes it; 0 dB below restores unity
            // gain.
            audioMixer.SetFloat("Volume", -80.0f);
        }
        else
        {
            IsSoundON = true;
            source.image.sprite = soundONSprite;
            audioMixer.SetFloat("Volume", 0.0f);
        }
        BelviriaSavePref.SaveBool("_MusicSetting", IsSoundON);
    }
}
