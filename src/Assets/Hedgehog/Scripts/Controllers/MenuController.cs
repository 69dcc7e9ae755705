/*
 * Builds the main menu's animated entrance and exit, and opens and closes the highscore and quit
 * panels. Awake fades the Menu, Profile and Title groups in and slides them into place. It also
 * prepares paused exit tweens in leaveTween and starts an endless title drift kept in loopTween.
 * StartGame and Credit later play the exit tweens and stop the drift, fade the black overlay in,
 * then clear every tween and load the next scene. Highscore rebuilds its rows from
 * Data.instance.listHighScore each time it opens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

using System.Collections.Generic;
public class MenuController : MonoBehaviour {
	[SerializeField]
	private Image fadeUI;

	[SerializeField]
	private GameObject menuPanel,highPanel,quitPanel;

	/// <summary>
	/// Exit animations built paused in Awake, one per fading element plus one slide per group;
	/// StartGame and Credit play them all at once.
	/// </summary>
	private List <Tween> leaveTween;

	/// <summary>
	/// Holds only the title's infinite yoyo tween, which must be killed before leaving so it does
	/// not keep driving the title.
	/// </summary>
	private List <Tween> loopTween;

	void Awake()
	{
		SoundMaster.Instance.playMusic("menu");

		// The overlay fades to clear over 1s and is then disabled so it no longer covers the menu.
		fadeUI.DOFade (0, 1).OnComplete(()=>{fadeUI.gameObject.SetActive(false);});

		leaveTween = new List<Tween>();

		loopTween = new List<Tween>();
		{
			Image[] list = menuPanel.transform.Find("Menu").GetComponentsInChildren<Image> ();
			foreach (Image i in list) {

				// Each element starts at alpha 0 and fades to 1 over 1s; its paused twin fades
				// back to 0 on exit.
				Color c = i.color;
				c.a = 0;
				i.color = c;
				i.DOFade (1, 1);
				leaveTween.Add (i.DOFade (0, 1).Pause());
			}


			// The group starts 50 units left of its layout position and slides back; with x = 100
			// it moves 50 to 100, and the exit slide takes it back to 50.
			RectTransform rect = menuPanel.transform.Find("Menu") as RectTransform;
			Vector3 pos = rect.localPosition;
			float x = pos.x;
			pos.x -= 50;
			rect.localPosition = pos ;
			rect.DOLocalMoveX (x, 1);
			leaveTween.Add(rect.DOLocalMoveX (x - 50, 1).Pause());
		}

		{
			Text[] list = menuPanel.transform.Find("Profile").GetComponentsInChildren<Text> ();
			foreach (Text i in list) {

				Color c = i.color;
				c.a = 0;
				i.color = c;
				i.DOFade (1, 1);
				leaveTween.Add (i.DOFade (0, 1).Pause());
			}

			RectTransform rect = menuPanel.transform.Find("Profile") as RectTransform;
			Vector3 pos = rect.localPosition;
			float y = pos.y;
			pos.y -= 50;
			rect.localPosition = pos ;
			rect.DOLocalMoveY (y, 1);
			leaveTween.Add(rect.DOLocalMoveY (y - 50, 1).Pause());

		}

		{
			Image i = menuPanel.transform.Find("Title").GetComponent<Image> ();
			{

				Color c = i.color;
				c.a = 0;
				i.color = c;
				i.DOFade (1, 1);
				leaveTween.Add (i.DOFade (0, 1).Pause());
			}

			RectTransform rect = menuPanel.transform.Find("Title") as RectTransform;
			Vector3 pos = rect.localPosition;
			float x = pos.x;
			pos.x -= 50;
			rect.localPosition = pos ;
			rect.DOLocalMoveX (x, 1);
			// With x = 100 the title reaches 100 at 1s, drifts to 130 by 4s, then swings between
			// 130 and 70 every 3s forever.
			rect.DOLocalMoveX (x + 30, 3).SetEase(Ease.OutQuad).SetDelay(1);
			loopTween.Add(rect.DOLocalMoveX (x -30, 3).SetEase(Ease.InOutQuad).SetDelay(4).SetLoops(-1,LoopType.Yoyo));
			leaveTween.Add(rect.DOLocalMoveX (x - 50, 1).Pause());
		}
	}

	void Update()
	{
		// Wipes every stored PlayerPrefs value while the cheat check passes.
		if (Input.GetKeyDown (KeyCode.Space)&&Cheat.isActive()) {
			PlayerPrefs.DeleteAll ();

		}
	}

	public void EndHighscore()
	{
		highPanel.SetActive (false);
	}

	public void Highscore()
	{

		highPanel.SetActive (true);

		// DOComplete snaps any running fade to its end first, so the tween targets the element's
		// full alpha; alpha is then set to 0, so an alpha of 0.8 fades from 0 to 0.8 over 0.5s.
		Image[] list2 = highPanel.GetComponentsInChildren<Image> ();
		foreach(Image i in list2)
		{
			i.DOComplete ();
			i.DOFade (i.color.a, 0.5f);
			Color c = i.color;
			c.a = 0;
			i.color = c;
		}

		Text[] list3 = highPanel.GetComponentsInChildren<Text> ();
		foreach(Text i in list3)
		{
			i.DOComplete ();
			i.DOFade (i.color.a, 0.5f);
			Color c = i.color;
			c.a = 0;
			i.color = c;
		}

		{
			// Child 0 of the list is the row template and is kept; every other row from a previous
			// opening is destroyed before new ones are cloned.
			GameObject panel = highPanel.transform.Find("Panel").GetChild(0).gameObject;
			GameObject pre = panel.transform.GetChild (0).gameObject;
			for (int i = 1; i < panel.transform.childCount; i++)
				Destroy (panel.transform.GetChild (i).gameObject);
			panel.transform.DetachChildren ();
			pre.transform.SetParent (panel.transform);
			Highscore[] list = Data.instance.listHighScore;
			for (int i = 0; i < list.Length; i++) {
				// Rows are filled in order and stop at the first null slot, so a list with 3
				// entries and 7 nulls shows 3 rows.
				if (list [i] == null)
					break;
				GameObject go = Instantiate (pre);
				go.transform.GetChild (0).GetComponent<Text> ().text = list [i].name;
				go.transform.GetChild (1).GetComponent<Text> ().text = list [i].score.ToString ();

				go.transform.SetParent (panel.transform);
				// Scale is reset after reparenting so each clone keeps the template's size under
				// the list's layout.
				go.transform.localScale = Vector3.one;

				go.SetActive (true);
			}
		}

	}

	public void EndQuit()
	{
		quitPanel.SetActive (false);
	}
	/// <summary>
	/// Uses the same snap-then-fade-from-zero entrance as Highscore.
	/// </summary>
	public void EnterQuit()
	{
		quitPanel.SetActive (true);

		Image[] list2 = quitPanel.GetComponentsInChildren<Image> ();
		foreach(Image i in list2)
		{
			i.DOComplete ();
			i.DOFade (i.color.a, 0.5f);
			Color c = i.color;
			c.a = 0;
			i.color = c;
		}

		Text[] list3 = quitPanel.GetComponentsInChildren<Text> ();
		foreach(Text i in list3)
		{
			i.DOComplete ();
			i.DOFade (i.color.a, 0.5f);
			Color c = i.color;
			c.a = 0;
			i.color = c;
		}


	}

	public void StartGame(){
		fadeUI.gameObject.SetActive (true);
		// Once the overlay is fully black, every tween is finished and cleared before loading, so
		// none outlive the scene; a new profile goes to OpeningStory, others to CaseScene.
		fadeUI.DOFade (1, 1).SetDelay (0.3f).OnComplete (()=>{DOTween.CompleteAll();DOTween.Clear();if(Data.instance.activeProfile.IsNew) SceneManager.LoadScene ("OpeningStory");else SceneManager.LoadScene ("CaseScene");});

		foreach (Tween t in leaveTween) {

			t.Play ();

		}

		// The drift also moves the title's X, so it is killed to let the exit slide move the title
		// alone.
		foreach (Tween t in loopTween) {

			t.Kill (true);

		}

		SoundMaster.Instance.playSfx ("mouse");
	}
	public void Credit()
	{
		fadeUI.gameObject.SetActive (true);
		fadeUI.DOFade (1, 1).SetDelay (0.3f).OnComplete (()=>{DOTween.CompleteAll();DOTween.Clear();SceneManager.LoadScene ("Credit");});

		foreach (Tween t in leaveTween) {

			t.Play ();

		}

		foreach (Tween t in loopTween) {

			t.Kill (true);

		}

		SoundMaster.Instance.playSfx ("mouse");
	}
	public void QuitGame(){
		print ("Quitting Game!");
		Application.Quit ();
		SoundMaster.Instance.playSfx ("mouse");
	}
}
