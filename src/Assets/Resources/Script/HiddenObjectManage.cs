/*
 * Runs one hidden-object stage scene. Awake chooses the ghost-photo set for the current case,
 * spawns the stage prefab whose IDs match the profile, gives it the UI texts, and keeps this
 * script disabled until an intro camera zoom ends. Update handles clicks. A left click closes the
 * magnifier, skips the win count-up, or captures the ghost if it is inside the camera lens. A
 * right click closes the camera or magnifier panel. The public methods are UI hooks that toggle
 * panels and the controller's enabled flag, which also acts as the timer switch. Win stores the
 * score and stars and saves; cdScore then counts the numbers up, and EndWin writes the final
 * values and animates the stars.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HiddenObjectManage : MonoBehaviour
{
	/// <summary>
	/// A blocker left in this static field is faded out and destroyed by the next Awake.
	/// </summary>
	public static SpriteRenderer activeblackblock;
	[SerializeField] Text[] textList;
	[SerializeField] Text hintText;
	[SerializeField] Text timerText;
	[SerializeField] GameObject[] gameplayPrefabs;
	[SerializeField] GameObject inGamePanel;
	[SerializeField] GameObject pinaltyPanel;
	[SerializeField] GameObject winPanel;
	[SerializeField] GameObject magnifyPanel;
	[SerializeField] GameObject cameraPanel;
	[SerializeField] GameObject pausePanel;
	[SerializeField] public GameObject ghostFound;
	[SerializeField] Sprite ghostcapture;
	[SerializeField] Sprite evidencesp;
	public Ghost ghost;

	[SerializeField] SpriteRenderer photo;

	/// <summary>
	/// Chosen in Awake from one of three arrays and indexed by controller.CaseID when a ghost is
	/// captured.
	/// </summary>
	Sprite[] ghostPhotos;
	[SerializeField] Sprite[] ghostSprite, ghostPhoto, ghostPhotos1, ghostPhotos2;

	[SerializeField] HiddenObjectController controller;
	Coroutine activeCoroutine;

	[SerializeField] TutorialControl[] tutorials;
	CameraTutorialControl cameraTutorial;

	// Use this for initialization
	private void Awake ()
	{
		// A ghostTimeCapture of 0 picks ghostPhotos1, 1 picks ghostPhotos2, and any other value
		// picks ghostPhoto.
		switch (Data.instance.activeProfile.CurrentCase.ghostTimeCapture) {
			case 0:
				ghostPhotos = ghostPhotos1;
				break;
			case 1:
				ghostPhotos = ghostPhotos2;
				break;
			default:
				ghostPhotos = ghostPhoto;
				break;
		}

		if (activeblackblock != null) {
			activeblackblock.DOFade (0, 1f).OnComplete (() => {
				Destroy (activeblackblock.gameObject);
				activeblackblock = null;
			});
		}
		// With no controller set in the inspector, the prefab whose CaseID, AreaID and StageID all
		// match the profile is spawned. If none matches, Array.Find yields null and Instantiate
		// throws.
		if (controller == null) {
			controller = Instantiate (
					Array.Find (gameplayPrefabs, s => s.GetComponent<HiddenObjectController> ().CaseID == Data.instance.activeProfile.currentCase
                    && s.GetComponent<HiddenObjectController>().AreaID == Data.instance.activeProfile.CurrentCase.currentArea
                    && s.GetComponent<HiddenObjectController>().StageID == Data.instance.activeProfile.CurrentCase.CurrentArea.currentStage))
				.GetComponent<HiddenObjectController> ();
		}
		controller.ListText = textList;
		controller.HintText = hintText;
		controller.TimerText = timerText;
		controller.Manager = this;

		inGamePanel.SetActive (false);
		winPanel.SetActive (false);
		pausePanel.SetActive (false);
		// While disabled, Update ignores clicks during the intro zoom.
		enabled = false;

		// DOOrthoSize takes the current size as its target before the next line sets the size to
		// 1. The camera therefore zooms from 1 back to the scene's size over one second, then the
		// in-game panel appears and input is enabled.
		Camera.main.DOOrthoSize (Camera.main.orthographicSize, 1)
			.OnComplete (() => {
				inGamePanel.SetActive (true);
				enabled = true;
			});
		Camera.main.orthographicSize = 1f;
	}

	private void Start ()
	{
		// Tutorial IDs are 1-based, so index i is ID i+1. With three tutorials where 1 and 2 are
		// shown, tutorial 3 opens; if all are shown, topActive stays -1 and nothing opens.
		int topActive = -1;
		for (int i = 0; i < tutorials.Length; i++) {
			if (!Data.instance.activeProfile.TutorialShown (i + 1)) {
				topActive = i + 1;
				break;
			}
		}
		if (topActive > 0) {
			ShowTut (topActive);
		}
	}

	private void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			if (magnifyPanel.activeSelf) {
				magnifyPanel.SetActive (false);
				controller.enabled = true;
			}
			// A running score count-up is stopped, and EndWin jumps straight to the final values.
			if (activeCoroutine != null) {
				StopCoroutine (activeCoroutine);
				EndWin ();
			}
			if (ghost != null && ghost.gameObject.activeSelf && cameraPanel.activeInHierarchy && Input.GetMouseButtonDown (0)) {
				Vector3 temp = GetComponent<Magnify> ().magnifyCamera.WorldToViewportPoint (ghost.transform.position);
				// The ghost counts as captured only if its position falls inside the magnify
				// camera's viewport, 0 to 1 on both axes.
				if (temp.x >= 0 && temp.x <= 1 && temp.y >= 0 && temp.y <= 1) {
					if (magnifyPanel.activeSelf) {
						magnifyPanel.SetActive (false);
						controller.enabled = true;
					}
					controller.enabled = false;
					if (cameraPanel.activeSelf) {
						cameraPanel.SetActive (false);

						// Capturing during the camera tutorial ends it and marks every tutorial ID
						// from 1 to tutorials.Length as shown.
						if (cameraTutorial) {
							cameraTutorial.Deactivate ();
							cameraTutorial = null;
							for (int i = 0; i < tutorials.Length; i++) {
								Data.instance.activeProfile.SetTutorial (i + 1);
							}
						}

						controller.enabled = true;
					}
					ghostFound.SetActive (true);
					SoundMaster.Instance.playSfx ("camera");
					var sprR = ghostFound.transform.GetChild (2).GetComponent<SpriteRenderer> ();
                    // Child 2 flashes to alpha 60/255 and back, as two yoyo loops, before the
                    // capture banner appears.
                    sprR.DOFade (60 / 255f, 0.5f).SetLoops (2, LoopType.Yoyo).OnComplete (() => {
						var textevidence = ghostFound.transform.GetChild (1).GetComponent<SpriteRenderer> ();
						textevidence.GetComponent<Renderer> ().sortingOrder = 70;
						textevidence.sprite = ghostcapture;
						textevidence.gameObject.SetActive (true);
						textevidence.transform.localScale = Vector3.zero;
						// Both scale tweens run on the same transform: growing to full size takes
						// one second, and shrinking starts after the 1.5 second delay set below.
						// Alpha follows scale y, so the banner fades with its size.
						textevidence.transform.DOScale (Vector3.one, 1).OnUpdate (() => {
							var a = textevidence.color;
							a.a = textevidence.transform.localScale.y;
							textevidence.color = a;
						});
						textevidence.transform.DOScale (Vector3.zero, 1).OnUpdate (() => {
							var a = textevidence.color;
							a.a = textevidence.transform.localScale.y;
							textevidence.color = a;
						}).OnComplete (() => {
							// GetComponentInChildren also checks ghostFound itself. The photo
							// blinks three times, and both it and its overlay fade out after 5
							// seconds, but captureGhost is called at once.
							var levidence = ghostFound.transform.GetComponentInChildren<SpriteRenderer> ();
							levidence.sprite = ghostPhotos[controller.CaseID];
							levidence.transform.GetChild (0).GetComponent<SpriteRenderer> ().DOFade (0.5f, 0.7f).SetDelay (0.5f).SetEase (Ease.Linear);
							levidence.DOFade (1f, 0.7f).SetLoops (3, LoopType.Yoyo).SetDelay (0.5f).SetEase (Ease.Linear);
							levidence.DOFade (0f, 0.7f).SetDelay (5f).SetEase (Ease.Linear);
							levidence.transform.GetChild (0).GetComponent<SpriteRenderer> ().DOFade (0, 0.7f).SetDelay (5f).SetEase (Ease.Linear);

							controller.captureGhost ();
						}).SetDelay (1.5f);
					});
					// The ghost's end animation starts right away, while the banner sequence is
					// still playing.
					ghost.endAnim ();
				}
			}
		} else if (Input.GetMouseButtonDown (1)) {
			if (cameraPanel.activeSelf) {
				cameraPanel.SetActive (false);
				controller.enabled = true;
				// Closing the camera with a right click during the camera tutorial moves on to
				// tutorial 3.
				if (cameraTutorial) {
					cameraTutorial.Deactivate ();
					ShowTut (3);
				}
			}

			if (magnifyPanel.activeSelf) {
				magnifyPanel.SetActive (false);
				controller.enabled = true;
			}
		}
	}

	/// <summary>
	/// tutId is 1-based; values larger than tutorials.Length are ignored.
	/// </summary>
	public void ShowTut (int tutId)
	{
		if (tutId <= tutorials.Length) {
			tutorials[tutId - 1].Activate (this);
		}
	}

	public void PauseTimer ()
	{
		controller.enabled = false;
	}

	public void ResumeTimer ()
	{
		controller.enabled = true;
	}

	/// <summary>
	/// Returns false when the controller has no child named ghostTut. If that child exists but is
	/// inactive, it becomes the current ghost, the ghost timer is set to -1, and its animation
	/// starts. In both cases the method returns true.
	/// </summary>
	public bool ShowGhostTutorial ()
	{
		var ghostGO = controller.transform.Find ("ghostTut");
		if (!ghostGO) {
			return false;
		}

		if (!ghostGO.gameObject.activeSelf) {
			ghost = ghostGO.GetComponent<Ghost> ();
			controller.setTimeGhost (-1f);
                ghost.startAnim();
		}
		return true;
	}

	public void showGhost ()
	{
        ghost.startAnim();
	}
	/// <summary>
	/// Plays the same banner sequence as a ghost capture, but with the evidence sprite and sound,
	/// and re-enables the controller when it ends.
	/// </summary>
	public void evidenceFound (Sprite evidence)
	{
		ghostFound.SetActive (true);
		SoundMaster.Instance.playSfx ("evidencefound");
		var textevidence = ghostFound.transform.GetChild (1).GetComponent<SpriteRenderer> ();
		textevidence.GetComponent<Renderer> ().sortingOrder = 70;
		textevidence.sprite = evidencesp;
		textevidence.gameObject.SetActive (true);
		textevidence.transform.localScale = Vector3.zero;
        textevidence.transform.DOScale(Vector3.one, 1).OnUpdate(() =>
        {
            var a = textevidence.color;
            a.a = textevidence.transform.localScale.y;
            textevidence.color = a;
        });
        textevidence.transform.DOScale (Vector3.zero, 1).OnUpdate (() => {
			var a = textevidence.color;
			a.a = textevidence.transform.localScale.y;
			textevidence.color = a;
		}).OnComplete (() => {
			var levidence = ghostFound.transform.GetComponentInChildren<SpriteRenderer> ();
			levidence.sprite = evidence;
			levidence.transform.GetChild (0).GetComponent<SpriteRenderer> ().DOFade (0.5f, 0.5f).SetEase (Ease.Linear);
			levidence.transform.GetChild (0).GetComponent<SpriteRenderer> ().DOFade (0f, 0.5f).SetDelay (2).SetEase (Ease.Linear);
			controller.enabled = true;
		}).SetDelay (1.5f);
	}

	public void Magnify ()
	{
		// The magnifier uses a fixed zoom of 1, while the camera tools use a third of the main
		// camera's size; for example, a main size of 6 gives 2.
		GetComponent<Magnify> ().magnifyCamera.orthographicSize = 1;
		magnifyPanel.SetActive (true);
		controller.enabled = true;
		SoundMaster.Instance.playSfx ("mouse");
	}

	public void CameraP ()
	{
		GetComponent<Magnify> ().magnifyCamera.orthographicSize = Camera.main.orthographicSize / 3;
		cameraPanel.SetActive (true);
		controller.enabled = true;
		SoundMaster.Instance.playSfx ("mouse");
	}

	/// <summary>
	/// Works like CameraP but leaves the controller's enabled state unchanged and stores the
	/// tutorial, so Update can end it on capture or right click.
	/// </summary>
	public void CameraT (CameraTutorialControl camTut)
	{
		cameraTutorial = camTut;
		GetComponent<Magnify> ().magnifyCamera.orthographicSize = Camera.main.orthographicSize / 3;
		cameraPanel.SetActive (true);
		SoundMaster.Instance.playSfx ("mouse");
	}

	public void Restart ()
	{
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
		SoundMaster.Instance.playSfx ("mouse");
	}

	public void Hint ()
	{
		controller.Hint ();
		SoundMaster.Instance.playSfx ("mouse");
	}

	public void Win ()
	{
		int score = controller.Score;
		int bonusTime = controller.BonusPlayTime;
		int bonusFast = controller.BonusFastFind;
		int bonusHint = controller.BonusHint;
		int total = score + bonusTime + bonusFast + bonusHint;

		// The total is the sum of the four parts and is assigned as the stage high score.
		Data.instance.activeProfile.CurrentCase.CurrentArea.CurrentStage.HighScore = total;
		// Three stars need at most one hint and at most 90 seconds; two stars need at most one
		// hint and at most 120 seconds; otherwise one star. For example, one hint at 100 seconds
		// gives 2 stars, and two hints at 60 seconds give 1 star.
		int starUnlocked = 1;
		if (controller.HintUsed <= 1 && controller.PlayTime <= 90f) {
			starUnlocked = 3;
		} else if (controller.HintUsed <= 1 && controller.PlayTime <= 120f) {
			starUnlocked = 2;
		}
		Data.instance.activeProfile.CurrentCase.CurrentArea.CurrentStage.star = starUnlocked;

        Data.instance.Save ();

		// Results are saved before the count-up. The coroutine handle is kept so a left click can
		// skip the count-up.
		activeCoroutine = StartCoroutine (cdScore ());

		inGamePanel.SetActive (false);
		winPanel.SetActive (true);
		SoundMaster.Instance.playSfx ("upgrade");
		SoundMaster.Instance.playMusic ("maingame");
	}

	IEnumerator cdScore ()
	{
		int score = controller.Score;
		int bonusTime = controller.BonusPlayTime;
		int bonusFast = controller.BonusFastFind;
		int bonusHint = controller.BonusHint;
		int total = score + bonusTime + bonusFast + bonusHint;
		float time = controller.PlayTime;

		int current = 0;
		Text t = winPanel.transform.Find("Score").GetComponent<Text>();
		// All five score labels are reset to 0 before counting starts.
		winPanel.transform.Find("Total Score").GetComponent<Text>().text = t.text = winPanel.transform.Find("Bonus Hint").GetComponent<Text>().text = winPanel.transform.Find("Bonus Fast Find").GetComponent<Text>().text = winPanel.transform.Find("Bonus Time").GetComponent<Text>().text = current.ToString(); ;
		// Each value counts up in steps of a tenth, at least 1, one step per fixed update, then
		// snaps to its exact value. A score of 250 takes 10 steps of 25; a score of 7 takes 7
		// steps of 1; 0 skips the loop.
		int counter = Mathf.Clamp(score / 10, 1, score);
		while (current < score) {
			winPanel.transform.Find ("Score").GetComponent<Text> ().text = current.ToString ();
			current += counter;
			yield return new WaitForFixedUpdate ();
		}
		winPanel.transform.Find ("Score").GetComponent<Text> ().text = score.ToString ();

		current = 0;
		counter = Mathf.Clamp (bonusTime / 10, 1, bonusTime);
		while (current < bonusTime) {
			winPanel.transform.Find ("Bonus Time").GetComponent<Text> ().text = current.ToString ();
			current += counter;
			yield return new WaitForFixedUpdate ();
		}
		winPanel.transform.Find ("Bonus Time").GetComponent<Text> ().text = bonusTime.ToString ();

		current = 0;
		counter = Mathf.Clamp (bonusFast / 10, 1, bonusFast);
		while (current < bonusFast) {
			winPanel.transform.Find ("Bonus Fast Find").GetComponent<Text> ().text = current.ToString ();
			current += counter;
			yield return new WaitForFixedUpdate ();
		}
		winPanel.transform.Find ("Bonus Fast Find").GetComponent<Text> ().text = bonusFast.ToString ();

		current = 0;
		counter = Mathf.Clamp (bonusHint / 10, 1, bonusHint);
		while (current < bonusHint) {
			winPanel.transform.Find ("Bonus Hint").GetComponent<Text> ().text = current.ToString ();
			current += counter;
			yield return new WaitForFixedUpdate ();
		}
		winPanel.transform.Find ("Bonus Hint").GetComponent<Text> ().text = bonusHint.ToString ();

		current = 0;
		counter = Mathf.Clamp (total / 10, 1, total);
		while (current < total) {
			winPanel.transform.Find ("Total Score").GetComponent<Text> ().text = current.ToString ();
			current += counter;
			yield return new WaitForFixedUpdate ();
		}
        yield return new WaitForFixedUpdate();

        // Time is shown as mm:ss, so 125.4 seconds becomes 02:05.
        winPanel.transform.Find("Time").GetComponent<Text>().text = Mathf.FloorToInt(time / 60).ToString("00") + ":" + Mathf.FloorToInt(time % 60).ToString("00");
        winPanel.transform.Find("Total Score").GetComponent<Text>().text = total.ToString();
		EndWin ();
	}

	void EndWin ()
	{
		int score = controller.Score;
		int bonusTime = controller.BonusPlayTime;
		int bonusFast = controller.BonusFastFind;
		int bonusHint = controller.BonusHint;
		int total = score + bonusTime + bonusFast + bonusHint;

		// Clearing the handle stops later clicks from calling EndWin again.
		activeCoroutine = null;
		winPanel.transform.Find ("Score").GetComponent<Text> ().text = score.ToString ();
		winPanel.transform.Find ("Bonus Time").GetComponent<Text> ().text = bonusTime.ToString ();
		winPanel.transform.Find ("Bonus Fast Find").GetComponent<Text> ().text = bonusFast.ToString ();
		winPanel.transform.Find ("Bonus Hint").GetComponent<Text> ().text = bonusHint.ToString ();
		winPanel.transform.Find ("Total Score").GetComponent<Text> ().text = total.ToString ();
		winPanel.transform.Find ("Time").GetComponent<Text> ().text = Mathf.FloorToInt (controller.PlayTime / 60).ToString ("00") + ":" + Mathf.FloorToInt (controller.PlayTime % 60).ToString ("00");

		// Stars are revealed from the highest down, each delayed by 0.1 second per position. The
		// saved scale is the tween's target, and the scale is zeroed right after the tween is
		// created; because the tween reads its start value when it begins, each star grows from
		// zero.
		for (int i = Data.instance.activeProfile.CurrentCase.CurrentArea.CurrentStage.Star; i > 0; i--) {
			Transform star = winPanel.transform.Find ("star_panel").Find ("star" + i);
			star.gameObject.SetActive (true);
			Vector3 targetStar = star.localScale;
			star.DOScale (targetStar, 0.3f).SetDelay (0.1f * (i - 1)).SetEase (Ease.OutCirc);
			star.localScale = Vector2.zero;
		}

        // Tutorial 0 is marked as shown after the first win.
        if (!Data.instance.activeProfile.TutorialShown (0)) {
			Data.instance.activeProfile.SetTutorial (0);
		}
	}

	public void PinaltyShow ()
	{
		pinaltyPanel.SetActive (true);
		pinaltyPanel.GetComponentInChildren<Animation> ().Play ();
	}

	public void PinaltyHide ()
	{
		pinaltyPanel.SetActive (false);
		pinaltyPanel.GetComponentInChildren<Animation> ().Stop ();
	}

	public void Pause ()
	{
		// Unlike PauseTimer, this deactivates the whole controller GameObject, not just the
		// component.
		controller.gameObject.SetActive (false);
		pausePanel.SetActive (true);
		SoundMaster.Instance.playSfx ("mouse");
	}

	public void Resume ()
	{
		controller.gameObject.SetActive (true);
		pausePanel.SetActive (false);
		SoundMaster.Instance.playSfx ("mouse");
	}

	public void Selesai ()
	{
		// All tweens are killed before the scene changes. Both branches load AreaScene.
		DOTween.Clear (true);

        if(Data.instance.activeProfile.CurrentCase.CurrentArea.IsComplete)
        {
            SceneManager.LoadScene("AreaScene");
        }
        else
        {
            SceneManager.LoadScene("AreaScene");
        }

        SoundMaster.Instance.playSfx ("mouse");
	}

	public void Home ()
	{
        DOTween.Clear (true);
		SceneManager.LoadScene ("GameMenu");
		SoundMaster.Instance.playSfx ("mouse");
	}
}
