/*
 * Scrolls the credits text to its mirrored y position over scrollTime seconds, then returns to the
 * game menu when the scroll ends or on any click.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Credit : MonoBehaviour {

	public TextAsset creditText;
	public float scrollTime = 5f;
	// Use this for initialization
	void Start () {
		if (creditText) {
			GetComponent<TextMesh> ().text = creditText.text;
		}
		SoundMaster.Instance.playMusic ("MainGame2");
		transform.DOMoveY (-transform.position.y, scrollTime).SetEase (Ease.Linear).OnComplete (()=>{
			end();
		});
	}

	void Update(){
		if (Input.GetMouseButtonDown (0)) {
			end ();
		}
	}

	void end(){
		// Kills every running tween before the scene change.
		DOTween.Clear ();
		SceneManager.LoadScene ("GameMenu");
	}
}
