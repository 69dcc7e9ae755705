/*
 * Acts as a tutorial panel. Activate shows it and pauses the manager's timer. A click hides it,
 * records its id in the active profile, which saves, and resumes the timer.
 */
using UnityEngine;

public class TutorialControl : MonoBehaviour
{
    // 1-based, as HiddenObjectManage counts its tutorials
    [SerializeField]
    int id;

    protected HiddenObjectManage manager;

    public virtual void Activate(HiddenObjectManage manager)
    {
        this.manager = manager;
        gameObject.SetActive(true);
        manager.PauseTimer();
    }

    protected virtual void OnMouseDown()
    {
        gameObject.SetActive(false);
        Data.instance.activeProfile.SetTutorial(id);
        if (manager != null)
        {
            manager.ResumeTimer();
        }
    }
}
