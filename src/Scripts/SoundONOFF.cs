/// <summary>
/// Toggles sound by setting the audio mixer's exposed "Volume" parameter to -80 or 0 and swapping
/// the button sprite; the flag starts as on.
/// </summary>
public class SoundONOFF : BelviriaMonoBehaviour{
	public UnityEngine.Audio.AudioMixer audioMixer;
	public UnityEngine.Sprite soundONSprite;
	public UnityEngine.Sprite soundOFFSprite;
	public UnityEngine.UI.Button source;
	
	private bool IsSoundON=true;

	public void Triggered(){
		if(IsSoundON){
			IsSoundON=false;
			source.image.sprite=soundOFFSprite;
			audioMixer.SetFloat("Volume",-80);
		} else {
			IsSoundON=true;
			source.image.sprite=soundONSprite;
			audioMixer.SetFloat("Volume",0);
		}
	}
}
