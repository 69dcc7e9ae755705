/*
 * Runs one memory-game card that flips face-down or face-up by rotating about Y over 0.8 seconds,
 * with its collider off until the turn ends. Clicks pass the controller's canFlip gate, each flip
 * is reported to the controller at once, and the controller checks only after a card finishes
 * face-up.
 */
using DG.Tweening;
using UnityEngine;

public class CardMemory : MonoBehaviour {
	public static readonly Vector3 TAIL = new Vector3 (0, 180);
	public static readonly Vector3 HEAD = new Vector3 (0, 0);

	private bool isComplete;
	private MemoryController controller;

	public bool isHead {
		get {
			// Exact float match, so only a Y of precisely 0 counts as face-up.
			return transform.rotation.eulerAngles.y == HEAD.y;
		}
	}
	
	public bool IsComplete {
		get {
			return isComplete;
		}
		set {
			isComplete = value;
		}
	}

	/// <summary>
	/// Must be set before any click, since OnMouseDown and Flip use it unguarded.
	/// </summary>
	public MemoryController Controller {
		set {
			controller = value;
		}
	}

	// Use this for initialization
	void Start () {
		isComplete = false;
	}

	void OnMouseDown () {
	    if(controller.canFlip())
		    Flip();
	}

	void CompleteFlip () {
		GetComponent<Collider2D>().enabled = true;
		if(isHead)
			controller.check();
	}

	public void Flip () {
		// Matched cards ignore flips, with no tween, sound or report.
		if(isComplete) {
			return;
		}

		GetComponent<Collider2D>().enabled = false;
		if(isHead) {
			transform.DORotate(TAIL, 0.8f).SetTarget(this).OnComplete(CompleteFlip)
				.OnStart(() => {
				    SoundMaster.Instance.playSfx("flip");
				});
			;
		} else {
			transform.DORotate(HEAD, 0.8f).SetTarget(this).OnComplete(CompleteFlip)
				.OnStart(() => {
				    SoundMaster.Instance.playSfx("flip");
				});
			;
		}
		controller.flip(this);
	}
}
