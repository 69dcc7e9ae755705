/*
 * Builds and drives one selectable case on the case-selection screen. Start reads the active
 * profile's record for this case's id and fills the notebook panel (the first child) with
 * per-stage stars, area and final conclusions, a ghost photo and a star total. Hovering an open
 * case tints it and asks the controller to show its description. Clicking opens the notebook,
 * whose play and back buttons are checked in Update. Play hands the case back to the controller
 * after a camera zoom. Controller and ID must be set before Start runs, because Start indexes the
 * profile by id.
 */
using UnityEngine;
using DG.Tweening;

public class CaseItem : MonoBehaviour {

	[SerializeField] private bool isOpen;
	[SerializeField] private Sprite openedSp;
	[SerializeField] private Sprite blockedSp;
	[SerializeField] private Sprite uncompleteSp;
	[SerializeField] private Sprite[] ghostSp;

	CaseController controller;
	private int id;
	public CaseController Controller {set{controller = value;}}
	public int ID { get {return id;} set { id = value; } }
	/// <summary>
	/// Opening or closing also swaps the sprite and enables the collider, so a closed case gets no
	/// hover or click events.
	/// </summary>
	public bool IsOpen { get { return isOpen; } 
		set { 
			isOpen = value;
			if(isOpen){
				GetComponent<SpriteRenderer>().sprite = openedSp;
			} else {
				GetComponent<SpriteRenderer>().sprite = blockedSp;
			}
			GetComponent<Collider2D>().enabled = isOpen;
		} }

	private Collider2D playCollider;
	private Collider2D backCollider;
	// Use this for initialization
	void Start () {
		// The notebook's play and back buttons are found once and kept so Update can compare the
		// clicked collider against them.
		playCollider = transform.GetChild(0).Find("notebook").Find("play").GetComponent<Collider2D>();
		backCollider = transform.GetChild(0).Find("notebook").Find("back").GetComponent<Collider2D>();

		int a = 0;
		Transform t;
		int totalStar = 0, totalScore = 0;

		if (Data.instance.activeProfile.cases[id].isComplete) {
			transform.GetChild(0).Find ("notebook").Find ("finalconclusion").gameObject.SetActive (true);
		}

		// The capture count is clamped to 0..3 and used as an index, so ghostSp needs at least
		// four sprites.
		transform.GetChild(0).Find("notebook").Find("photo").GetComponent<SpriteRenderer>().sprite =
			ghostSp[Mathf.Clamp(Data.instance.activeProfile.cases[id].ghostTimeCapture, 0, 3)];
		// Walks children named Area1, Area2, ... until one is missing, and inside each walks
		// Stage1, Stage2, ... the same way.
		while( (t = transform.GetChild(0).Find("notebook").Find("Area"+(a+1).ToString())) != null){
			
			if(a < Data.instance.activeProfile.cases[id].areas.Length &&
			   Data.instance.activeProfile.cases[id].areas[a].isComplete)
			{
				t.parent.Find("conclusion"+(a+1).ToString()).gameObject.SetActive(true);
			}
			int b = 0;
			Transform t2;
			while((t2 = t.Find("Stage"+(b+1).ToString())) !=  null){
				SpriteRenderer sp = t2.GetComponent<SpriteRenderer>();
				// Every stage in the scene adds 3 to the maximum, even when the profile has no
				// data for it. With two areas of three stages the maximum is 18.
				if(a < Data.instance.activeProfile.cases[id].areas.Length){
					totalScore+=3;
					if(b < Data.instance.activeProfile.cases[id].areas[a].stages.Length){
						// A stage counts as played only with a positive high score. Its first Star
						// star objects are shown and the rest hidden.
						if(Data.instance.activeProfile.cases[id].areas[a].stages[b].HighScore > 0){
							int star = Data.instance.activeProfile.cases[id].areas[a].stages[b].Star;
							int c = 0;
							foreach(Transform tr in t2.Find("star")){
								if(c < star){
									tr.gameObject.SetActive(true);
								} else {
									tr.gameObject.SetActive(false);
								}
								c++;
							}
							totalStar += Data.instance.activeProfile.cases[id].areas[a].stages[b].Star;
						} else {
							sp.sprite = uncompleteSp;
							foreach(Transform tr in t2.Find("star")){
								tr.gameObject.SetActive(false);
							}
						}
					} else {
						sp.sprite = uncompleteSp;
					}

				} else {
					foreach(Transform tr in t2.Find("star")){
						tr.gameObject.SetActive(false);
					}
					totalScore+=3;
					sp.sprite = uncompleteSp;
				}
				b++;
			}
			a++;
		}

		transform.GetChild(0).Find("notebook").Find("progress").GetComponent<TextMesh>().text = totalStar+"/"+totalScore;
		// Integer percentage. For example, 7 of 18 stars gives 700/18 = 38 %.
		transform.GetChild(0).Find("notebook").Find("percentage").GetComponent<TextMesh>().text = (totalStar*100/totalScore).ToString()+" %";
	}

	void OnMouseEnter(){
		if (isOpen) {
			SoundMaster.Instance.playSfx("mouseover");
			// A pale yellow tint marks the hovered case. OnMouseExit resets it to white and passes
			// -1 instead of an id.
			GetComponent<SpriteRenderer>().color = new Color(1f, 249f/255, 161f/255, 1);
			controller.ShowDescription (id);
		}
	}

	void OnMouseExit(){
		if (isOpen) {
			GetComponent<SpriteRenderer>().color = Color.white;
			controller.ShowDescription (-1);
		}
	}

	void Update(){
		// Clicks on the notebook buttons are checked here by hit-testing the pointer, separately
		// from OnMouseDown, which only fires for this item's own collider.
		if (Input.GetMouseButtonDown(0)) {
			Collider2D c = Physics2D.OverlapPoint(
				Camera.main.ScreenToWorldPoint(Input.mousePosition));
			if(c == playCollider){
				SoundMaster.Instance.playSfx("mouse");
				PlayCase();
			} else if(c == backCollider){
				SoundMaster.Instance.playSfx("mouse");
				SpriteRenderer[] sprs = transform.GetChild(0).GetComponentsInChildren<SpriteRenderer>();
				foreach(SpriteRenderer sprenderer in sprs){
					Color color = sprenderer.color;
					// After fading out, each renderer gets its original color back. OnMouseDown
					// fades towards the current alpha, so a renderer left at zero would stay
					// invisible the next time the notebook opens.
					sprenderer.DOFade(0, 0.5f).OnComplete(()=>{
						sprenderer.color = color;
					});
				}
				transform.GetChild(0).Find("notebook").DOMoveY(-1.5f, 0.5f).OnComplete(()=>{
					transform.GetChild(0).gameObject.SetActive(false);

				});
			}
		}
	}

	void OnMouseDown(){
		SoundMaster.Instance.playSfx("mouse");
		// Every renderer starts at alpha 0 and fades up to the alpha it had, while the notebook
		// slides up from y = -1.5 to 0.
		transform.GetChild(0).gameObject.SetActive(true);
		SpriteRenderer[] sprs = transform.GetChild(0).GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer spr in sprs){
			Color color = spr.color;
			spr.DOFade(color.a, 0.5f);
			color.a = 0;
			spr.color = color;
		}
		Vector3 v = transform.GetChild(0).Find("notebook").position;
		v.y = -1.5f;
		transform.GetChild(0).Find("notebook").position = v;
		transform.GetChild(0).Find("notebook").DOMoveY(0, 0.5f).SetEase(Ease.OutBack);
	}

	public void PlayCase(){
		// Case colliders are turned off first so no other case can be chosen during the
		// transition.
		controller.disableCaseCollider();
		SpriteRenderer[] sprs = transform.GetChild(0).GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer sprenderer in sprs){
			Color color = sprenderer.color;
			sprenderer.DOFade(0, 0.5f).OnComplete(()=>{
				sprenderer.color = color;
			});
		}
		transform.GetChild(0).Find("notebook").DOMoveY(-1.5f, 0.5f).OnComplete(()=>{
				transform.GetChild(0).gameObject.SetActive(false);

		}).SetEase(Ease.InBack);

		// The camera pan and zoom wait 0.5 s for the notebook exit to finish. Once the zoom
		// completes, all tweens are cleared before the controller takes over the selected case.
		Camera.main.transform.DOMoveX(transform.position.x, 0.5f).SetDelay(0.5f).SetEase(Ease.Linear);
		Camera.main.DOOrthoSize(1f, 0.5f).SetDelay(0.5f).SetEase(Ease.Linear).OnComplete(()=>{
			DOTween.Clear();
			controller.selectCase(this);
		});
	}
}
