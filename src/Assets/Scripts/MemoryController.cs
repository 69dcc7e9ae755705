/*
 * Runs a pair-matching card game. Init gives each pair of cards a random image, fades in the
 * visible sprites and turns every card face down after a delay; two seconds later Play enables the
 * card and skip colliders. Cards report through canFlip, flip and check, and check compares two
 * face-up cards, locking a matched pair or flipping a mismatch back. When every card is matched,
 * or on a skip, or when Space is pressed while the cheat file exists, EndGame flips and destroys
 * the cards, flashes the light background and calls Selesai.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MemoryController : MiniGame
{
    [SerializeField]
    private CardMemory[] cards;
    public Sprite[] images;

    /// <summary>
    /// Cards turned up in the current attempt; canFlip reports false once it holds two, and check
    /// clears it after judging a pair.
    /// </summary>
    private List<CardMemory> lastCard;

    public override void Init()
    {
        transform.Find("percament").GetComponent<SpriteRenderer>().sprite = bgDark;
        List<Sprite> image = new List<Sprite>(images);
        List<CardMemory> cardsAvaliable = new List<CardMemory>(cards);
        Sprite imageSelected = null;
        GetComponentInChildren<MiniGameSkip>().GetComponent<Collider2D>().enabled = false;
        foreach (var spRen in transform.GetComponentsInChildren<SpriteRenderer>())
        {
            var SpCol = spRen.color;
            print(spRen.name + " - Color: " + SpCol);
            // Only fully opaque renderers are faded in from transparent; the callback then
            // restores the exact original colour.
            if (SpCol.a == 1)
            {
                var temp = SpCol;
                temp.a = 0;
                spRen.color = temp;
                spRen.DOFade(1, 1).OnComplete(() => spRen.color = SpCol);
            }
        }
        // A new image is drawn whenever an even number of cards remain, so each image goes to two
        // cards; e.g. with 6 cards, images are picked at 6, 4 and 2 remaining. images needs at
        // least half as many sprites as there are cards.
        while (cardsAvaliable.Count > 0)
        {
            int r;
            if (cardsAvaliable.Count % 2 == 0)
            {
                r = UnityEngine.Random.Range(0, image.Count);
                imageSelected = image[r];
                image.RemoveAt(r);
            }
            r = UnityEngine.Random.Range(0, cardsAvaliable.Count);
            cardsAvaliable[r].GetComponent<SpriteRenderer>().sprite = imageSelected;
            // Each card turns to TAIL after a random delay of 1 to 2 seconds, and its collider
            // stays off until Play runs.
            cardsAvaliable[r].transform.DORotate(CardMemory.TAIL, 0.8f).OnStart(()=>SoundMaster.Instance.playSfx("flip")).SetDelay(UnityEngine.Random.Range(1f, 2f));
            cardsAvaliable[r].GetComponent<Collider2D>().enabled = false;
            cardsAvaliable[r].Controller = this;
            cardsAvaliable.RemoveAt(r);
        }
        Invoke("Play", 2f);
        lastCard = new List<CardMemory>();
    }
    private void Play()
    {
        foreach (var c in cards)
        {
            c.GetComponent<Collider2D>().enabled = true;
        }
        GetComponentInChildren<MiniGameSkip>().GetComponent<Collider2D>().enabled = true;
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space)&& Cheat.isActive())
        {
            EndGame();
        }
    }
    public bool canFlip()
    {
        return lastCard.Count < 2;
    }
    public void flip(CardMemory cardFlip)
    {
        lastCard.Add(cardFlip);
    }
    public void check()
    {
        // Acts only when both recorded cards are face up, so it does nothing while one is still
        // turning; matching is decided by sprite equality.
        if (lastCard.FindAll(s => s.isHead).Count == 2)
        {
            if (lastCard[0].GetComponent<SpriteRenderer>().sprite == lastCard[1].GetComponent<SpriteRenderer>().sprite)
            {
                lastCard[0].GetComponent<Collider2D>().enabled = false;
                lastCard[1].GetComponent<Collider2D>().enabled = false;
                lastCard[0].IsComplete = true;
                lastCard[1].IsComplete = true;

                // The game ends once every card is IsComplete.
                if (Array.FindAll(cards, s => s.IsComplete).Length == cards.Length)
                {
                    GetComponentInChildren<MiniGameSkip>().GetComponent<Collider2D>().enabled = false;
                    EndGame();
                }
                SoundMaster.Instance.playSfx("itemfound");
            }
            else
            {
                SoundMaster.Instance.playSfx("nomatch");
                lastCard[0].Flip();
                lastCard[1].Flip();
            }
            // Cleared after either result so the next two flips form a new pair.
            lastCard.Clear();
        }
    }

    public void SkipMinigame()
    {
        GetComponentInChildren<MiniGameSkip>().GetComponent<Collider2D>().enabled = false;
        EndGame();
    }

    public void EndGame()
    {
        // Disabling the component stops Update, so the cheat key cannot start EndGame a second
        // time.
        enabled = false;
        for(int i = 0; i < cards.Length; i++)
        {
            var card = cards[i];
            // Cards flip 0.2 seconds apart starting at 0.5 seconds, and each is destroyed when its
            // turn ends; e.g. with 10 cards the last one starts at 2.3 seconds.
            card.transform.DORotate(CardMemory.TAIL, 0.5f).SetDelay(i * 0.2f + 0.5f).OnStart(()=>SoundMaster.Instance.playSfx("flip")).OnComplete(() => { card.transform.DOComplete();Destroy(card.gameObject); });
        }

        var sp = Instantiate(transform.Find("percament").gameObject).GetComponent<SpriteRenderer>();
        sp.transform.SetParent(transform);
        sp.transform.localPosition = transform.Find("percament").localPosition*2;
        sp.sprite = bgLight;
        sp.color = new Color(1, 1, 1, 0);
        // The copy of percament fades in with bgLight after the card flips have started, yoyos
        // five times while win_effect is shown, and then Selesai is invoked one second later.
        sp.DOFade(1, 1).SetLoops(5, LoopType.Yoyo).OnStart(()=>transform.Find("win_effect").gameObject.SetActive(true)).OnComplete(()=> { sp.sprite = bgLight;transform.Find("win_effect").gameObject.SetActive(false);Invoke("Selesai", 1f); }).SetDelay(cards.Length * 0.2f + 0.5f);
    }
}
