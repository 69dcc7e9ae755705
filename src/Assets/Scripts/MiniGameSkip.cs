/*
 * Skip button inside a minigame: hovering tints it pale yellow and leaving restores its starting
 * colour at full alpha. A click restores that colour and calls SkipMinigame on the parent
 * MiniGame.
 */
using UnityEngine;

public class MiniGameSkip : MonoBehaviour
{
    private MiniGame thisGame;
    private SpriteRenderer thisRen;
    private Color initialColor;

    private void Start()
    {
        thisGame = GetComponentInParent<MiniGame>();

        thisRen = GetComponent<SpriteRenderer>();
        initialColor = thisRen.color;
        initialColor.a = 1;
    }

    private void OnMouseDown()
    {
        thisRen.color = initialColor;
        // Invoke by name reaches SkipMinigame, which the subclasses define and the base class does
        // not.
        thisGame.Invoke("SkipMinigame", 0f);
    }

    private void OnMouseEnter()
    {
        thisRen.color = new Color(249f / 255f, 249f / 255f, 161f / 255f);
    }

    private void OnMouseExit()
    {
        thisRen.color = initialColor;
    }
}
