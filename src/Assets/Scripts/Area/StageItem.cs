/*
 * Makes a stage sprite clickable: hovering tints it pale yellow, leaving restores white, and a
 * click plays the "mouse" sound, clears the tint and hands this stage to its AreaItem's
 * SelectStage. It also exposes the stage's ID, gameplay type, score text and star settings.
 */
using UnityEngine;

public class StageItem : MonoBehaviour {

	// Stage ID
	private int id;
	public int ID {
		get { return id; }
		set { id = value; }
	}
	private AreaItem areaItem;
	public AreaItem AreaItem{
		// Write-only; it must be assigned before any click, since OnMouseDown calls SelectStage on
		// it.
		set{ areaItem = value;}
	}

	// Game_play
	public enum Game_Play
	{
		hidden_object
	}
	[SerializeField]
	private Game_Play game_play;
	public Game_Play Game_play{
		get{ return game_play; }
	}

	// Score Text
	public Vector3 firstPos;
	[SerializeField]
	private TextMesh scoreText;
	public TextMesh ScoreText{
		get{ return scoreText; }
	}


	// Star Image
	[SerializeField]
	private GameObject[] star;
	public GameObject[] Star{
		get{ return star; }
	}

	// Star Score
	[SerializeField]
	private int[] starScore;
	public int[] StarScore{
		get{ return starScore; }
	}

	//visual effect onmouse
	void OnMouseEnter()
	{
		GetComponent<SpriteRenderer> ().color = new Color (1f, 0.9764706f, 0.6313726f);
	}
	void OnMouseExit()
	{
		GetComponent<SpriteRenderer> ().color = Color.white;
	}
	void OnMouseDown()
	{
		SoundMaster.Instance.playSfx ("mouse");
		// Resets the hover tint on click, not only on exit.
		GetComponent<SpriteRenderer> ().color = Color.white;
		areaItem.SelectStage (this);
	}

}
