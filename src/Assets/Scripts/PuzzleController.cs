/*
 * Runs a jigsaw minigame. Init gives each piece its sprite by index, records its current position
 * as the target, scatters it at random inside the camera view, fades in the opaque sprites and
 * enables the skip button after 1.2 seconds. Pieces call CheckAllPuzzle after each drop. Once all
 * are placed, or on a skip, or when Space is pressed with the cheat file present, EndGame destroys
 * the pieces, flashes the light background and invokes Selesai.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class PuzzleController : MiniGame
{
    [SerializeField]
    private PiecePuzzle[] pieces;
    public Sprite[] spPiece;
    
    public override void Init()
    {
        // World-space corners of the camera view, bottom-left then top-right, used as the limits
        // for scattering.
        Vector2[] bounds = new Vector2[2]{
            Camera.main.ViewportToWorldPoint(Vector3.zero),
            Camera.main.ViewportToWorldPoint(Vector3.one)
        };

        transform.Find("percament").GetComponent<SpriteRenderer>().sprite = bgDark;
        GetComponentInChildren<MiniGameSkip>().GetComponent<Collider2D>().enabled = false;

        for (int i = 0; i < pieces.Length; i++)
        {
            PiecePuzzle p = pieces[i];

            // spPiece must hold at least as many sprites as there are pieces, matched by index.
            p.GetComponent<SpriteRenderer>().sprite = spPiece[i];
            // The target is recorded before scattering, so the layout placed in the scene is the
            // solution.
            p.OriginPosition = p.transform.position;
            SpriteRenderer spRen = p.GetComponent<SpriteRenderer>();
            Vector3 pos = p.transform.position;
            // Half the sprite size is kept clear of each edge so the whole piece lands on screen;
            // e.g. a view from -8 to 8 with a width of 2 gives x between -7 and 7.
            pos.x = UnityEngine.Random.Range(bounds[0].x + spRen.bounds.size.x / 2, bounds[1].x - spRen.bounds.size.x / 2);
            pos.y = UnityEngine.Random.Range(bounds[0].y + spRen.bounds.size.y / 2, bounds[1].y - spRen.bounds.size.y / 2);
            // A scattered piece sits 0.1 lower in z than its target, and snapping restores the
            // target z.
            pos.z -= 0.1f;
            p.transform.position = pos;
            p.Controller = this;
        }
        foreach (var spRen in transform.GetComponentsInChildren<SpriteRenderer>())
        {
            var SpCol = spRen.color;
            print(spRen.name + " - Color: " + SpCol);
            if (SpCol.a == 1)
            {
                var temp = SpCol;
                temp.a = 0;
                spRen.color = temp;
                spRen.DOFade(1, 1).OnComplete(() => spRen.color = SpCol);
            }
        }
        Invoke("EnableSkip", 1.2f);
    }
    private void EnableSkip()
    {
        GetComponentInChildren<MiniGameSkip>().GetComponent<Collider2D>().enabled = true;
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) && Cheat.isActive()) {
            GetComponentInChildren<MiniGameSkip>().GetComponent<Collider2D>().enabled = false;
            EndGame();
        }
    }

    public void CheckAllPuzzle()
    {
        // The puzzle is finished when every piece reports IsOnPosition.
        if (Array.FindAll(pieces, s => s.IsOnPosition).Length == pieces.Length) { 
            GetComponentInChildren<MiniGameSkip>().GetComponent<Collider2D>().enabled = false;
            EndGame();
        }
    }

    public void SkipMinigame()
    {
        GetComponentInChildren<MiniGameSkip>().GetComponent<Collider2D>().enabled = false;
        EndGame();
    }

    public void EndGame()
    {
        // Disabling the component stops Update, so the cheat key cannot call EndGame again.
        enabled = false;
        
        for (int i = 0; i < pieces.Length; i++)
        {
            Destroy(pieces[i].gameObject);
        }

        var sp = Instantiate(transform.Find("percament").gameObject).GetComponent<SpriteRenderer>();
        sp.transform.SetParent(transform);
        sp.transform.localPosition = transform.Find("percament").localPosition * 2;
        sp.sprite = bgLight;
        sp.color = new Color(1, 1, 1, 0);
        // After five yoyo loops with win_effect shown, percament keeps bgLight, the copy is
        // destroyed and Selesai runs one second later.
        sp.DOFade(1, 1).SetLoops(5, LoopType.Yoyo).OnStart(() => transform.Find("win_effect").gameObject.SetActive(true)).OnComplete(() => { transform.Find("percament").GetComponent<SpriteRenderer>().sprite = bgLight; Destroy(sp.gameObject); transform.Find("win_effect").gameObject.SetActive(false); Invoke("Selesai", 1f); });
    }
}
