/*
 * Runs a two-speaker dialogue from a text resource of "Speaker:text" lines, one line per click.
 * StartDialog loads the lines and slides the portraits in, and their tween callbacks call next.
 * next fades out the balloon of the previous line, then nextStory wraps, sizes and fades in the
 * current one. Update advances on clicks only while canProgress is set, and endStory slides
 * everything out and hands control to the CaseController.
 */
using UnityEngine;
using DG.Tweening;

public class DialogCase : MonoBehaviour {
	[SerializeField] TextAsset storyXml ;
	[SerializeField] CaseController controller;
	public Transform skipBtn;
	public Sprite[] dialogBoxes;
	/// <summary>
	/// Wrap width in characters for splitString; a line breaks once its running length, trailing
	/// spaces included, exceeds this.
	/// </summary>
	public int letterInRow = 50;
	/// <summary>
	/// Index of the next dialog line to show; nextStory increments it, while next and endStory read
	/// id - 1 as the line on screen.
	/// </summary>
	int id;
	/// <summary>
	/// Blocks clicks until the current balloon has finished fading in.
	/// </summary>
	bool canProgress;
	/// <summary>
	/// True when the loaded lines name more than one speaker, which brings in the client portrait
	/// and balloon.
	/// </summary>
	bool hasClient;
	string dialogCode;
	string[] dialogs;

	public void Init(){
		canProgress = false;
		SpriteRenderer ester = transform.Find ("ester").GetComponent<SpriteRenderer> ();
		ester.DOFade (1, 1).OnComplete (next);
		// The move target is read before the position is shifted 0.5 left below, so the sprite
		// slides back to where it stood; each of these tweens calls next when it completes.
		ester.transform.DOMoveX (ester.transform.position.x, 1).OnComplete (next);
		ester.transform.position = new Vector3 (ester.transform.position.x - 0.5f, ester.transform.position.y, ester.transform.position.z);
		id = 0;
	}

	public void StartDialog(string code){
		skipBtn.gameObject.SetActive (true);
		canProgress = false;
		dialogCode = code;
		hasClient = false;
		TextAsset ass = (TextAsset)Resources.Load ("Texts/OfficeChat/"+code);
		// Each non-empty line is one sentence, with its speaker before the first colon.
		dialogs = ass.text.Split (new char[] {'\n'}, System.StringSplitOptions.RemoveEmptyEntries);

		//hitung client
		string now = "";
		// hasClient turns true if any line's speaker differs from the first line's speaker.
		for (int i = 0; i < dialogs.Length; ++i) {
			string[] nextSent = dialogs [i].Split (':');
			if (now == "") {
				now = nextSent [0];
			} else {
				if (now != nextSent [0]) {
					hasClient = true;
				}
			}
		}

		SpriteRenderer ester = transform.Find ("ester").GetComponent<SpriteRenderer> ();
		ester.DOFade (1, 1).OnComplete (next);
		ester.transform.DOMoveX (ester.transform.position.x, 1).OnComplete (next);
		ester.transform.position = new Vector3 (ester.transform.position.x - 0.5f, ester.transform.position.y, ester.transform.position.z);
		if (hasClient) {
			SpriteRenderer client = transform.Find ("client").GetComponent<SpriteRenderer> ();
			client.DOFade (1, 1).OnComplete (next);
			client.transform.DOMoveX (client.transform.position.x, 1).OnComplete (next);
			// Mirrors the Ester entrance: starts 0.5 to the right and slides back left.
			client.transform.position = new Vector3 (client.transform.position.x + 0.5f, client.transform.position.y, client.transform.position.z);
		}
		id = 0;
	}

	void Update(){
		if (Input.GetMouseButtonDown(0) && canProgress) {
			// A click on the skip button ends the dialog at once; otherwise it shows the next
			// line, or ends after the last one.
			if (Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition)) == skipBtn.GetComponent<Collider2D> ()) {
				endStory ();
			} else if (id < (dialogs.Length)) {
				next ();
			} else {
				endStory ();
			}
		}
		if (Input.GetKeyDown (KeyCode.O) && Cheat.isActive()) {
			StartDialog ("Opening");
		}
		if (Input.GetKeyDown (KeyCode.E) && Cheat.isActive()) {
			StartDialog ("Ending");
		}
		if (Input.GetKeyDown (KeyCode.M) && Cheat.isActive()) {
			controller.goToOpeningScene ();
		}
		if (Input.GetKeyDown (KeyCode.N) && Cheat.isActive()) {
			controller.goToEndingScene ();
		}
	}

	void next(){
		canProgress = false;
		SpriteRenderer spBallon = transform.Find ("ballon").GetComponent<SpriteRenderer>();
		// Picks the balloon holding the line last shown (id - 1); with no client only the Ester
		// balloon is used.
		if (id > 0 && hasClient) {
			string[] preSent = dialogs [id - 1].Split (':');
			if (preSent [0] != "Ester") {
				spBallon = transform.Find ("ballon_client").GetComponent<SpriteRenderer>();
			}
		}
		TextMesh text = spBallon.transform.Find ("text").GetComponent<TextMesh> ();
		// Running tweens on this balloon are killed before the fade-out starts, and the text
		// colour copies the balloon's alpha on every update.
		DOTween.Kill (spBallon);
		spBallon.DOFade (0, 0.5f).OnUpdate (()=>{
			text.color = spBallon.color;
		}).OnComplete(()=>{
			nextStory();
		});

	}

	void nextStory(){
		// The split limit of 2 keeps any later colons inside the spoken text.
		string[] sent = dialogs [id].Split (new char[] {':'}, 2);
		SpriteRenderer spBallon = transform.Find ("ballon").GetComponent<SpriteRenderer>();
		if (sent [0] != "Ester") {
			spBallon = transform.Find ("ballon_client").GetComponent<SpriteRenderer>();
		}
		TextMesh text = spBallon.transform.Find ("text").GetComponent<TextMesh> ();
		string txt = splitString (sent [1]);
		text.text = txt;

		//pilihan box
		string[] enter = txt.Split('\n');
		// Balloon sprite by wrapped line count: under 4 lines uses dialogBoxes[0], 4 or 5 uses
		// [1], 6 or more uses [2]; for example, 5 lines gives [1].
		Sprite s = dialogBoxes [2];
		if (enter.Length < 6) {
			s = dialogBoxes [1];
			if (enter.Length < 4) {
				s = dialogBoxes [0];
			}
		}
		spBallon.GetComponent<SpriteRenderer> ().sprite = s;
			DOTween.Kill (spBallon);
			spBallon.DOFade (1, 0.5f).OnUpdate (()=>{
				text.color = spBallon.color;
			}).OnComplete(()=>{
				canProgress = true;
			});
		
		// id advances as soon as the fade-in starts, so the next click shows the following line.
		id++;

	}

	void endStory(){
		skipBtn.gameObject.SetActive (false);
		// Clearing all tweens stops pending completion callbacks from earlier tweens firing during
		// the exit.
		DOTween.Clear ();
		SpriteRenderer spBallon = transform.Find ("ballon").GetComponent<SpriteRenderer>();
		if (id > 0 && hasClient) {
			string[] preSent = dialogs [id - 1].Split (':');
			if (preSent [0] != "Ester") {
				spBallon = transform.Find ("ballon_client").GetComponent<SpriteRenderer>();
			}
		}
		TextMesh text = spBallon.transform.Find ("text").GetComponent<TextMesh> ();
		spBallon.DOFade (0, 1).OnUpdate (()=> {
			text.color = spBallon.color;
		});
		if (hasClient) {
			SpriteRenderer client = transform.Find ("client").GetComponent<SpriteRenderer>();
			client.DOFade (0, 1);
			client.transform.DOMoveX (client.transform.position.x+0.5f, 1);
		}
		SpriteRenderer ester = transform.Find ("ester").GetComponent<SpriteRenderer> ();
		ester.DOFade (0, 1);
		// The scene change waits for Ester's slide-out; only the "Ending" code goes to the ending
		// scene, any other code calls openAnimation.
		ester.transform.DOMoveX (ester.transform.position.x-0.5f, 1).OnComplete (()=>{
			gameObject.SetActive(false);
			switch(dialogCode){
			case "Ending":
				controller.goToEndingScene();
				break;
			default:
				controller.openAnimation();
				break;
			}
		});
	}

	/// <summary>
	/// Greedy word wrap: each word plus a space joins the running line, and once that line exceeds
	/// letterInRow the word starts a new line. With letterInRow 10, "hello big world" gives "hello
	/// big \nworld ", since "hello big " is exactly 10 but adding "world " makes 16.
	/// </summary>
	string splitString(string source){
		string[] a = source.Split (' ');
		string s = "";
		string txt = "";
		for (int i = 0; i < a.Length; ++i) {
			string b = a[i]+" ";
			txt += b;
			if (txt.Length > letterInRow) {
				s = s+"\n"+b;
				txt = b;
			} else {
				s = s + b;
			}
		}
		return s;
	}
}
