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

    public void Triggered()
    {
        if (IsSoundON)
        {
            IsSoundON = false;
            source.image.sprite = soundOFFSprite;
            // -80 dB is the mixer floor and mutes the sound, while 0 dB restores unity gain. The
            // mixer must expose a parameter named "Volume".
            audioMixer.SetFloat("Volume", -80.0f);
        }
        else
        {
            IsSoundON = true;
            source.image.sprite = soundONSprite;
            audioMixer.SetFloat("Volume", 0.0f);
        }
    }
}
