using UnityEngine;

public class CameraTutorialControl : TutorialControl
{
    public override void Activate(HiddenObjectManage manager)
    {
        base.Activate(manager);
        manager.ShowGhostTutorial();
        manager.CameraT(this);
    }

    // closed by the manager (ghost caught or camera closed), not by a click
    protected override void OnMouseDown()
    {
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
