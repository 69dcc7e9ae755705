/*
 * Drives the options panel and keeps its sliders and toggles in step with Option.Instance and the
 * volumes in SoundMaster. showOption copies the stored settings into the widgets, then calls the
 * toggle handlers so the sound levels, meter sprites and step buttons match. Each audible
 * channel's volume is its slider level when enabled and 0 when disabled. The min and plus buttons
 * step the slider by 0.1 and are disabled at either end of its range, or whenever the channel is
 * off. hideOption fades the panel out, deactivates it and saves the options.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class OptionController : MonoBehaviour {
	[SerializeField]
	private GameObject optionPanel,sfx,music,fullscreen;
	/// <summary>
	/// Only element 1 of each array is used, as the meter icon for the enabled or disabled state.
	/// </summary>
	[SerializeField]
	private Sprite[] soundEnable,soundDisable;
	/// <summary>
	/// Each element fades from alpha 0 up to its resting alpha over 0.5s, the same way the menu
	/// panels do.
	/// </summary>
	public void showOption(){
		Image[] list2 = optionPanel.GetComponentsInChildren<Image> ();
		foreach(Image i in list2)
		{
			i.DOComplete ();
			i.DOFade (i.color.a, 0.5f);
			Color c = i.color;
			c.a = 0;
			i.color = c;
		}

		Text[] list3 = optionPanel.GetComponentsInChildren<Text> ();
		foreach(Text i in list3)
		{
			i.DOComplete ();
			i.DOFade (i.color.a, 0.5f);
			Color c = i.color;
			c.a = 0;
			i.color = c;
		}

		// Each value is written before its toggle handler runs, because the handlers read these
		// widgets back into Option.Instance.
		sfx.GetComponentInChildren<Slider> ().value = Option.Instance.sfx;
		sfx.GetComponentInChildren<Toggle> ().isOn = Option.Instance.sfx_active;
		sfxToggle ();
		music.GetComponentInChildren<Slider> ().value = Option.Instance.music;
		music.GetComponentInChildren<Toggle> ().isOn = Option.Instance.music_active;
		musicToggle ();
		fullscreen.GetComponentInChildren<Toggle> ().isOn = Option.Instance.isFullScreen;
		Screen.fullScreen = Option.Instance.isFullScreen;
		optionPanel.SetActive (true);

		SoundMaster.Instance.playSfx ("mouse");

	}
	public void hideOption(){
		Image[] list = optionPanel.GetComponentsInChildren<Image> ();
		foreach (Image image in list) {
			image.DOComplete ();
			Color color = image.color;
			// The original colour is restored once the fade ends, so the next showOption has the
			// full alpha to fade back up to.
			image.DOFade (0, 0.5f).OnComplete(()=>image.color=color);
		}

		Text[] list3 = optionPanel.GetComponentsInChildren<Text> ();
		foreach (Text image in list3) {
			image.DOComplete ();
			Color color = image.color;
			// The panel is deactivated only after a text fade has finished, so it stays visible
			// for the whole fade.
			image.DOFade (0, 0.5f).OnComplete(()=>{image.color=color; completeHide ();});
		}

		SoundMaster.Instance.playSfx ("mouse");

		Option.Instance.save ();
	}
	void completeHide()
	{
		optionPanel.SetActive (false);
	}
	public void sfxToggle(){
		Option.Instance.sfx_active = sfx.GetComponentInChildren<Toggle> ().isOn;
		// A disabled channel is muted by sending 0 while its stored level is kept for when it is
		// enabled again.
		SoundMaster.Instance.setSfxVolume (Option.Instance.sfx_active ?  Option.Instance.sfx : 0);
		// When on, sfxVolume sets the step buttons from the slider's position; when off, both
		// buttons are locked.
		if (sfx.GetComponentInChildren<Toggle> ().isOn) {

			sfxVolume ();

			sfx.transform.Find("Volume meter").GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite = soundEnable[1];



		}else{
			
			sfx.transform.Find("min").GetComponent<Button> ().interactable = false;

			sfx.transform.Find("Volume meter").GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite = soundDisable[1];


			sfx.transform.Find("plus").GetComponent<Button> ().interactable = false;
		}

		SoundMaster.Instance.playSfx ("mouse");

	}

	/// <summary>
	/// Stores the slider level and applies it, then disables whichever step button would push past
	/// the slider's range.
	/// </summary>
	public void sfxVolume(){
		Option.Instance.sfx = sfx.GetComponentInChildren<Slider> ().value;
		SoundMaster.Instance.setSfxVolume (Option.Instance.sfx_active ?  Option.Instance.sfx : 0);
		// The exact comparison works because Slider clamps its value: 0.05 minus 0.1 becomes
		// minValue, and the min button then turns off.
		if (sfx.GetComponentInChildren<Slider> ().value == sfx.GetComponentInChildren<Slider> ().minValue) {

			sfx.transform.Find("min").GetComponent<Button> ().interactable = false;

		} else {

			sfx.transform.Find("min").GetComponent<Button> ().interactable = true;
		}
		if (sfx.GetComponentInChildren<Slider> ().value == sfx.GetComponentInChildren<Slider> ().maxValue) {



			sfx.transform.Find("plus").GetComponent<Button> ().interactable = false;

		} else {



			sfx.transform.Find("plus").GetComponent<Button> ().interactable = true;
		}


		SoundMaster.Instance.playSfx ("mouse");
	}

	/// <summary>
	/// Writing the slider value directly does not run the handler here, so sfxVolume is called to
	/// store and apply the new level.
	/// </summary>
	public void sfxMinVolume(){
		sfx.GetComponentInChildren<Slider> ().value -= 0.1f;
		sfxVolume ();
	}
	public void sfxPlusVolume(){
		sfx.GetComponentInChildren<Slider> ().value += 0.1f;
		sfxVolume ();
	}



	public void musicToggle(){
		Option.Instance.music_active = music.GetComponentInChildren<Toggle> ().isOn;

		SoundMaster.Instance.setMusicVolume (Option.Instance.music_active ?  Option.Instance.music : 0);
		// Same pattern as sfxToggle, using the music slider, buttons and meter.
		if (music.GetComponentInChildren<Toggle> ().isOn) {

			musicVolume ();


			music.transform.Find("Volume meter").GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite = soundEnable[1];

		}else{

			music.transform.Find("min").GetComponent<Button> ().interactable = false;
			music.transform.Find("Volume meter").GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite = soundDisable[1];


			music.transform.Find("plus").GetComponent<Button> ().interactable = false;


		}

		SoundMaster.Instance.playSfx ("mouse");
	}

	public void musicVolume(){
		Option.Instance.music = music.GetComponentInChildren<Slider> ().value;
		SoundMaster.Instance.setMusicVolume (Option.Instance.music_active ?  Option.Instance.music : 0);
		if (music.GetComponentInChildren<Slider> ().value == music.GetComponentInChildren<Slider> ().minValue) {

			music.transform.Find("min").GetComponent<Button> ().interactable = false;

		} else {

			music.transform.Find("min").GetComponent<Button> ().interactable = true;
		}
		if (music.GetComponentInChildren<Slider> ().value == music.GetComponentInChildren<Slider> ().maxValue) {



			music.transform.Find("plus").GetComponent<Button> ().interactable = false;

		} else {


			music.transform.Find("plus").GetComponent<Button> ().interactable = true;
		}

		SoundMaster.Instance.playSfx ("mouse");

	}

	public void musicMinVolume(){
		music.GetComponentInChildren<Slider> ().value -= 0.1f;
		musicVolume ();
	}
	public void musicPlusVolume(){
		music.GetComponentInChildren<Slider> ().value += 0.1f;
		musicVolume ();
	}


	/// <summary>
	/// Fullscreen is applied at once and is not reverted if the panel is closed.
	/// </summary>
	public void fullscreenToggle(){
		Option.Instance.isFullScreen = fullscreen.GetComponentInChildren<Toggle> ().isOn;
		Screen.fullScreen = Option.Instance.isFullScreen;

		SoundMaster.Instance.playSfx ("mouse");
	}

}
