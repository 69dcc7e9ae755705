/*
 * Base for the minigames: Mulai stores the calling AreaController and the list of completed area
 * ids, then runs the subclass's Init. Selesai clears all tweens, disables the component, records
 * itself in activeMinigame and calls the controller's endMiniGame, so Mulai must run first.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public abstract class MiniGame : MonoBehaviour
{
    public Sprite bgDark;
    public Sprite bgLight;

    private AreaController controller;
    private List<int> listIdAreaComplete;

    public void Mulai(AreaController controller, List<int> listIdAreaComplete)
    {
        this.controller = controller;
        this.listIdAreaComplete = listIdAreaComplete;
        Init();
    }

    public abstract void Init();

    public void Selesai()
    {
        DOTween.Clear(true);
        enabled = false;
        activeMinigame = this;
        controller.endMiniGame();
    }

    public static MiniGame activeMinigame = null;
}
