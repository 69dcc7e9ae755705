/*
 * Plays a conversation on a set of actor children, one line per click. PlayStory() reads the
 * current case from an XML asset, and showStory picks its opening or the next completed area's
 * conversation. PlayStory(code) reads 'Actor:text' lines from a text resource instead. Both fill
 * chatActors and chatDialog, show the named actors and call next, which puts line id into the
 * speaking actor's text box and advances id. Update advances on clicks and calls endStory when the
 * lines run out or skip is clicked; a null chatCode routes the end back to showStory, and any
 * other value routes it to endingDialog.
 */
using UnityEngine;
using System.Xml;
using DG.Tweening;
using System.Collections.Generic;


public class DialogArea : MonoBehaviour {

	[SerializeField]
	private AreaController controller;
	[SerializeField]
	private TextAsset storyXml;
    public Sprite[] dialogBoxes;
	private XmlNode story;
	private XmlNodeList currentConv;

	private int id = 0;

	bool canProgress = false;
  
    public int letterInRow = 45;
    
    Tween storyTweening;

    /// <summary>
    /// Indices of areas whose conversation has been played. showStory resumes its search after the
    /// last one, and showNote receives the whole list.
    /// </summary>
    private List<int> idComplete;
    
    public void PlayStory(){
		gameObject.SetActive (true);
		chatCode = null;
		XmlDocument xml = new XmlDocument ();
		xml.LoadXml (storyXml.text);
		// Selects the currentCase-th 'case' element under the document's first node, so
		// currentCase is used as a zero-based index.
		story = xml.FirstChild.SelectNodes ("case") [Data.instance.activeProfile.currentCase];
        idComplete = new List<int>();
		showStory ();
	}
	
	private List<string> chatActors;
	private List<string> chatDialog;
	private string chatCode;
	public void PlayStory(string code){
        gameObject.SetActive(true);
		id = 0;
		chatCode = code;
		string path = string.Empty;
		switch(code){
		case "Opening": path = "Texts/CaseChat/Case" + (Data.instance.activeProfile.currentCase+1) + "/Opening"; break;
		case "Ending": path = "Texts/CaseChat/Case" + (Data.instance.activeProfile.currentCase+1) + "/Ending"; break;
        case "EndCase": path = "Texts/CaseChat/Case" + (Data.instance.activeProfile.currentCase + 1) + "/Ending2"; break;
        default:print(code); path = "Texts/CaseChat/Case" + (Data.instance.activeProfile.currentCase+1) + "/" + code; break;
		}
		print (path);
		TextAsset ta = Resources.Load (path) as TextAsset;
		print (ta.text);
		chatActors = new List<string>();
		chatDialog = new List<string>();
		string[] lines = ta.text.Split(new char[]{'\n'});
		for (int i=0;i<lines.Length;i++) {
			// Splitting with a limit of 2 keeps any later colons inside the dialog text; lines
			// with no colon, such as blank ones, are skipped.
			string[] splt = lines[i].Split (new char[]{':'}, 2);
			if (splt.Length < 2)
				continue;
			chatActors.Add (splt [0]);
			chatDialog.Add (splt [1]);
		}
        idComplete = new List<int>();

		DOTween.CompleteAll ();
		startDialog ();
	}
        
	public void endingDialog(){
		DOTween.CompleteAll ();
        if (MiniGame.activeMinigame != null)
        {
            Destroy(MiniGame.activeMinigame.gameObject);
        }
		switch(this.chatCode){
		case "Opening": Data.instance.activeProfile.CurrentCase.IsNew = false; Data.instance.Save(); controller.showArea();break;
		case "Ending": controller.showLastConclusion(); break;
        // Returns early, so the fade-out sequence below is not built for this code.
        case "EndCase": controller.toCaseScene(); return;
        // The character at index 4 of the code is read as a one-based area number, so a code with
        // '3' there adds 2 to idComplete.
        default: print(chatCode); print(chatCode.Substring(4, 1)); int id = int.Parse(chatCode.Substring(4, 1))-1; idComplete.Add(id); controller.showNote(idComplete); break;
        }
		Sequence seq = DOTween.Sequence ();
		for (int i = 0; i < transform.childCount; i++) {
			if(transform.GetChild(i).name == "skip")
				continue;
			SpriteRenderer sr = transform.GetChild (i).GetComponent<SpriteRenderer> ();
			seq.Join (sr.DOFade (0, 0.5f));
		}
		seq.OnComplete (()=>{gameObject.SetActive(false);});
	}

	public void startDialog(){
        print("Jumlah child = " + transform.childCount);
        print("Jumlah Actornya = " + chatActors.Count);
        for (int i=0; i<transform.childCount; i++){
            string tName = transform.GetChild(i).name;
            print("Loop ke " + i);
            if (tName == "skip")
            {
                continue;
            }
            transform.GetChild(i).gameObject.SetActive(false);
            print(tName);
            print("Harusnya muncul");
			// Each actor child is hidden first; it is shown, set to alpha 0 and faded in only if
			// it speaks at least one line.
			if (chatActors.Contains (tName)) {
                print("Dan Muncul");
				transform.GetChild(i).gameObject.SetActive(true);
				SpriteRenderer sr = transform.GetChild(i).GetComponent<SpriteRenderer>();
				Color c = sr.color;
				c.a = 0;
				sr.color = c;
				sr.DOComplete ();
				sr.DOFade (1, 0.5f);
            }
            
        }

        next();
    }

	public void showStory(){
		DOTween.CompleteAll ();

		// Opening Story
		if (Data.instance.activeProfile.CurrentCase.IsNew) {
			Data.instance.activeProfile.CurrentCase.IsNew = false;
			startConv (story.SelectSingleNode ("opening"));
			id = 0;
			Data.instance.Save ();
            next();
			return;
		}

        // The scan starts one past the last played area, or at 0 if none has played; for example,
        // with idComplete [1] it begins at area 2. Each call plays the conversation of only the
        // first area whose IsComplete is true and whose isComplete is false.
        for (int idStory = idComplete.Count > 0 ? idComplete[idComplete.Count - 1] + 1 : 0; idStory < Data.instance.activeProfile.CurrentCase.areas.Length; idStory++){
        	Area area = Data.instance.activeProfile.CurrentCase.areas[idStory];
			if (area.IsComplete && !area.isComplete) {
                idComplete.Add(idStory);
				startConv (story.SelectNodes ("area")[idStory]);
				id = 0;
                next();
				return;
			}
		}


		if (MiniGame.activeMinigame != null)
		{
			Destroy(MiniGame.activeMinigame.gameObject);
		}

        // When no conversation is left to play, the note view is shown if any area conversation
        // played in this run; otherwise the area view is shown.
        if (idComplete.Count > 0)
        {
            print("Id complete = " + idComplete.Count);
            controller.showNote(idComplete);
        }
        else
        {
            print("Id complete = " + idComplete.Count);
            controller.showArea();
        }
			
		Sequence seq = DOTween.Sequence ();
		for (int i = 0; i < transform.childCount; i++) {
			if(transform.GetChild(i).name == "skip")
				continue;
			SpriteRenderer sr = transform.GetChild (i).GetComponent<SpriteRenderer> ();
			seq.Join (sr.DOFade (0, 0.5f));
		}
		seq.OnComplete (()=>{gameObject.SetActive(false);});

        

        return;
	}
	
    // Extract conv from current story then start it
	private void startConv(XmlNode currentStory){
		XmlNodeList actors = currentStory.SelectNodes ("actor");
		for (int j = 0; j < transform.childCount; j++) {
			if(transform.GetChild(j).name == "skip")
				continue;
			
            transform.GetChild(j).gameObject.SetActive(false);

			foreach(XmlNode actor in actors){
				if(actor.InnerText == transform.GetChild(j).name){
					transform.GetChild(j).gameObject.SetActive(true);
					SpriteRenderer sr = transform.GetChild(j).GetComponent<SpriteRenderer>();
					sr.DOFade(1, 0.5f);
					Color c = sr.color;
					c.a = 0;
					sr.color = c;
					break;
				}
			}
		}
		currentConv = currentStory.SelectNodes ("conv");
		chatActors = new List<string>();
		chatDialog = new List<string>();
		foreach (XmlNode conv in currentConv) {
			// Each conv element holds one 'Actor:text' line, split at the first colon only.
			string[] splt = conv.InnerText.Split (new char[]{':'}, 2);
			chatActors.Add (splt [0]);
			chatDialog.Add (splt [1]);
		}
		id = 0;
		next ();
	}

	// Move onto the next dialog
	private void next(){

		canProgress = false;
        if (storyTweening != null)
        {
            // Completing the previous tween jumps the last text box to its end position before
            // this line is laid out.
            storyTweening.Complete(true);
        }
		for (int i = 0; i < transform.childCount; i++) {
			if(transform.GetChild(i).name == "skip")
				continue;

			GameObject textObj = transform.GetChild (i).Find ("text").gameObject;
			Vector3 pos = textObj.transform.position;
			pos.y = 2;
			textObj.transform.position = pos;

			if (chatActors[id] == transform.GetChild (i).name) {
				string text = splitString(chatDialog [id]);
				textObj.GetComponent<TextMesh> ().text = text;
				int line = text.Split (new char[]{'\n'}).Length;
				Sprite boxUsed = dialogBoxes[2];
				// The box size follows the wrapped line count: under 4 lines uses dialogBoxes[0],
				// 4 or 5 lines use [1], and 6 or more use [2].
				if(line < 6){
					boxUsed = dialogBoxes[1];
					if(line < 4){
						boxUsed = dialogBoxes[0];
					}

				}
				textObj.GetComponentInChildren<SpriteRenderer> ().sprite = boxUsed;
				storyTweening = textObj.transform.DOMoveY(2.3f, 1);
				textObj.GetComponentInChildren<SpriteRenderer> ().DOFade (1, 1).OnComplete (() => {
					// Clicks are accepted again only after the box has fully faded in, one second
					// later.
					canProgress = true;
				});
			} else {
				textObj.GetComponent<TextMesh> ().text = string.Empty;
				textObj.GetComponentInChildren<SpriteRenderer> ().DOFade (0, 1);
			}
		}
		// id now points at the next unshown line; Update compares it with chatDialog.Count to
		// choose between next and endStory.
		id++;
	}

	private void endStory(){
		canProgress = false;

        if (storyTweening != null)
        {
            storyTweening.Complete(true);
        }
        if (chatCode == null)
            showStory();
        else
            endingDialog();
	}

	void Start(){
	}
	void Update(){
        if (Input.GetMouseButtonDown(0))
        {
            // The skip button ends the conversation at any time, whatever the value of
            // canProgress.
            if (Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)) == transform.Find("skip").GetComponent<Collider2D>())
            {
                endStory();
            }
            else if (id < chatDialog.Count)
            {
                if (canProgress)
                {
                    next();
                }
            }
            else
                endStory();
        }
	}

	/// <summary>
	/// Greedy word wrap: each word keeps a trailing space, and a word that takes the running line
	/// past letterInRow starts a new line. With letterInRow 10, 'hello big world' gives 'hello big
	/// \nworld '. A first word longer than the limit gets a leading newline.
	/// </summary>
	string splitString(string source){
		string[] spl = source.Split (new char[]{' '});
		string result = string.Empty;
		string checker = string.Empty;
		for (int i = 0; i < spl.Length; i++) {
			string word = spl [i] + " ";
			checker += word;
			if(checker.Length > letterInRow){
				result += '\n' + word;
				checker = word;
			}
			else{
				result += word;
			}
		}
		return result;
	}

	private void db(){
		canProgress = true;
	}
}
