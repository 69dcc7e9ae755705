/*
 * Plays a story as a series of panels, each paired with a voice clip and a text line, and then
 * loads the case scene, or the credits for the ending story after saving progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Xml;
using DG.Tweening;


public class DialogOpeningStory : MonoBehaviour {

	public SceneType storyType;
	[SerializeField] GameObject[] storySp;
	[SerializeField] AudioClip[] storyVoices;
	[SerializeField] SpriteRenderer spRenderer;
	[SerializeField] SpriteRenderer translasiBg;
	[SerializeField] TextAsset storyXml;
	[SerializeField] Text storyText;
	[SerializeField] Collider2D skipper;
	XmlNodeList storyList;
	string[] stories;
	int id;
	Sequence sequenceTranslation;
	Tween storyTweening;
	// Use this for initialization
	void Start () {
		id = 0;
		// The text asset is split on newlines, so each line becomes the caption for the panel with
		// the same index.
		stories = storyXml.text.Split ('\n');
		next ();
		SoundMaster.Instance.playMusic ("Story");
	}

	void Update(){
		if (Input.GetMouseButtonDown (0)) {
			if (Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition)) == skipper) {
				endStory ();
			} else if (id < storySp.Length) {
				next ();
			} else {
				endStory ();
			}
		}
	}

	public void next(){
		// Cancels the timed advance that nextStory schedules, so a click and the timer cannot both
		// advance one panel.
		CancelInvoke ("next");
		if (id >= storySp.Length) {
			endStory ();
			return;
		}
		if (sequenceTranslation != null) {
			sequenceTranslation.Kill ();
		}
		print ("next "+id);
		sequenceTranslation = DOTween.Sequence ();
		Color c;
		// For every panel except 0 and 3, the overlay fades to opaque black and the panels swap
		// while the screen is dark. The fade time shrinks with the overlay's current alpha, so at
		// alpha 0.25 it takes 0.75 s.
		if (id > 0 && id != 3) {
			c = Color.black;
			c.a = 1;
			sequenceTranslation.Append (translasiBg.DOColor (c, 1f*(1-translasiBg.color.a)).OnComplete(nextStory));
		}else{
			nextStory();
		}

		c = Color.black;
		c.a = 0;
		sequenceTranslation.Append (translasiBg.DOColor (c, 1f));
	}

	/// <summary>
	/// Shows the caption at id and advances id without changing the panel.
	/// </summary>
	public void NextText(){
		storyText.text = (id<stories.Length)? stories [id]: "";
		id++;
	}

	void nextStory(){
		// Each panel lasts its voice length plus 1.5 s, so a 4 s clip holds for 5.5 s. storyVoices
		// needs an entry for every panel.
		float t = storyVoices [id].length +1.5f;
		if (storyTweening != null) {
			storyTweening.Kill ();
		}
		if (id > 0) {
			if (storySp [id - 1].GetComponent<Animation> ()) {
				storySp [id - 1].GetComponent<Animation> ().Stop ();
			}
			storySp [id - 1].SetActive (false);
		}
		storySp [id].SetActive (true);

		storyText.text = (id<stories.Length)? stories [id]: "";
		SpriteRenderer s = storySp [id].GetComponent<SpriteRenderer> ();
		if (s != null) {
			s.transform.localScale = Vector3.one;
			// Sprite panels slowly zoom to 106 % over that time. Panels without a sprite play
			// their Animation instead.
			storyTweening = s.transform.DOScale (new Vector3 (1.06f, 1.06f, 1f), t).OnComplete (() => {
			});
		} else {

			Animation a = storySp [id].GetComponent<Animation> ();
			if (a) {
				storySp [id].GetComponent<Animation> ().Play ();
			}
		}

		Invoke ("next", t);

		SoundMaster.Instance.playVoice (storyVoices [id]);
		id++;

	}

	void endStory(){
		if (storyTweening != null) {
			storyTweening.Kill ();
		}
		if (sequenceTranslation != null) {
			sequenceTranslation.Kill ();
		}
		string s = "CaseScene";
		// Finishing the ending story stores endingSequence 2 and saves before the credits load.
		if (storyType == SceneType.ENDING) {
			Data.instance.activeProfile.endingSequence = 2;
			Data.instance.Save ();
			s = "Credit";
		}
		SceneManager.LoadScene (s);
		SoundMaster.Instance.stopVoice();
	}
}
