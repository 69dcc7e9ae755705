/*
 * Fills a loading bar and animates the "loading" dots, then opens the game menu once the bar
 * reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;
using System.Collections;



public class Loading : MonoBehaviour {

	[SerializeField] Text loadingtext;
	[SerializeField] Slider loadingbar;


	private int idLoad;
	// Use this for initialization
	void Start () {
		SoundMaster.Instance.playMusic ("menu");
		idLoad = 0;
		StartCoroutine (loadingBar());
		StartCoroutine (loadingText());
	}
	
	// Update is called once per frame
	void Update () {
	}

	void GameMenu(){
		SceneManager.LoadScene ("GameMenu");
	}

	IEnumerator loadingBar(){
		while (loadingbar.value < 1) {
			// The bar rises 0.01 per physics step, about 100 steps in all. Once past 0.3, one step
			// reads the active profile instead of advancing, and idLoad makes that happen only
			// once.
			if (idLoad == 0 && loadingbar.value > 0.3f) {
				Profile p = Data.instance.activeProfile;
				++idLoad;
			} else {
				loadingbar.value += 0.01f;
			}
			yield return new WaitForFixedUpdate ();
		}
		GameMenu ();
	}

	IEnumerator loadingText(){
		while (loadingbar.value < 1) {
			string txt = loadingtext.text + ".";
			// Adds one dot per second and returns to "loading" when the text would reach eleven
			// characters, so the text shows at most three dots.
			if(txt.Length >= ("loading....").Length){
				txt = "loading";
			}
			loadingtext.text = txt;
			yield return new WaitForSeconds (1);
		}
	}
}
