/*
 * Expands and collapses an area's stage list on left clicks. Update hit-tests the mouse against
 * this object's collider. A click on it runs StartHover, which fades in the description and each
 * StageItem, raises the items into place and enables their colliders. A click elsewhere runs
 * EndHover, which fades them out, lowers them and disables their colliders. Both share the
 * animating flag, which blocks re-entry until AnimatingFalse runs 0.6 s later, and a chosen stage
 * goes through SelectStage to the controller given by the Controller property.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class AreaItem : MonoBehaviour {

	public enum Game_Play
	{
        memory,
        puzzle
	}

	[SerializeField]
	private Game_Play completeGP;
	public Game_Play CompleteGP{ get { return completeGP; } }

	[SerializeField]
	public StageItem[] items;

    [SerializeField]
    public Sprite bgDark;

    [SerializeField]
    public Sprite bgLight;

	[SerializeField]
    public Sprite[] puzzlePieces;


	[SerializeField]
	private int starNeeds;
	public int StarNeed{
		get{return starNeeds;}
	}

	private int id;
	public int ID {
		get { return id; }
		set { id = value; }
	}

	private AreaController controller;
	public AreaController Controller {
		set { this.controller = value; }
	}

	/// <summary>
	/// Set by StartHover and EndHover and cleared by AnimatingFalse; while it is true, clicks are
	/// ignored so that one fade cycle finishes before the next one starts.
	/// </summary>
	private bool animating = false;

	void Update(){
        
        if (Input.GetMouseButtonDown(0) && !animating)
        {   
            // OverlapPointAll lists the colliders under the cursor, and an index below zero means
            // this object's collider was not among them. Because IsOpen can disable that collider,
            // a closed area can only collapse.
            if (Array.FindIndex(Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition)),
                 s => s == GetComponent<Collider2D>()) < 0){
				EndHover ();
			} else {
				StartHover ();
			}
		}

	}

    void OnMouseDown()
	{
    }

	void StartHover(){
		if (animating)
			return;
        
        bool help = Data.instance.activeProfile.TutorialShown(0);
		animating = true;
		this.enabled = false;
		Invoke ("AnimatingFalse", 0.6f);

		Transform desc = transform.Find("Desc");
		if (desc) {

			SpriteRenderer[] sr = desc.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer s in sr)
				s.DOFade(1, 0.5f);

			TextMesh text = desc.GetComponentInChildren<TextMesh>();
			if (text) {
				Color c = text.color;
				c.a = 1;
				text.color = c;
			}
		}

		foreach(StageItem item in items){
			item.GetComponent<Collider2D>().enabled = true;
            // While tutorial 0 has not been shown and tut1 exists, the stage with ID 1 stays
            // unclickable and its score and star are hidden.
            if (!help && tut1 && item.ID == 1)
            {
                item.GetComponent<Collider2D>().enabled = false;
                item.transform.Find("score").GetComponent<MeshRenderer>().enabled = false;
                item.transform.Find("star").GetComponent<SpriteRenderer>().enabled = false;
            }
			SpriteRenderer[] sr = item.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer s in sr)
				s.DOFade(1, 0.5f);

			// The item is dropped 0.2 units below firstPos and tweened back up to firstPos.y, so
			// it rises as it fades in.
			Vector3 pos = item.firstPos;
			item.transform.DOMoveY(pos.y, 0.5f);
			pos.y -= 0.2f;
			item.transform.position = pos;

			Color c = item.ScoreText.color;
			c.a = 1;
			item.ScoreText.color = c;
		}


        // -- Tutorial
        if (tut1 && !help)
        {
            tut1.gameObject.SetActive(false);
        }
        if (tut2 && !help)
        {
            tut2.gameObject.SetActive(true);
        }
	}

	void EndHover(){
		
		if (animating)
			return;

		animating = true;
		this.enabled = false;
		Invoke ("AnimatingFalse", 0.6f);
        

        Transform desc = transform.Find("Desc");
		if (desc) {

			SpriteRenderer[] sr = desc.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer s in sr)
				s.DOFade(0, 0.5f);

			TextMesh text = desc.GetComponentInChildren<TextMesh>();
			if (text) {
				Color c = text.color;
				c.a = 0;
				text.color = c;
			}
		}
		foreach(StageItem item in items){
			SpriteRenderer[] sr = item.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer s in sr)
				s.DOFade(0, 0.5f);

			Vector3 pos = item.firstPos;
			// Once the item has sunk 0.2 units, it is snapped back to firstPos and made
			// unclickable, ready for the next StartHover.
			item.transform.DOMoveY(pos.y-0.2f, 0.5f).OnComplete(()=>{
				item.transform.position = pos;
				item.GetComponent<Collider2D>().enabled = false;
			});

			Color c = item.ScoreText.color;
			c.a = 0;
			item.ScoreText.color = c;
		}


        bool help = Data.instance.activeProfile.TutorialShown(0);
		// -- Tutorial
		if (tut1 && !help)
		{
			tut1.gameObject.SetActive(true);
		}
		if (tut2 && !help)
		{
			tut2.gameObject.SetActive(false);
		}
	}

	public void AnimatingFalse(){
		animating = false;
		this.enabled = true;
	}

	/// <summary>
	/// EndHover does nothing while a fade is still running, but the controller is told of the
	/// choice either way.
	/// </summary>
	public void SelectStage(StageItem item){
		EndHover ();
		controller.selectStage (item, this);
	}

	public bool IsOpen{
		set{
			GetComponent<Collider2D> ().enabled = value;
		}
	}

	public Transform tut1, tut2;

}
