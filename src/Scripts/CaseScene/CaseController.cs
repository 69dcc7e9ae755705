/*
 * Sets up the case selection screen and sends the player into a chosen case. Awake binds each
 * CaseItem to its profile case by index and hides every child. It then starts the opening or
 * ending dialog, or runs openAnimation. Start loads one description line per case for
 * ShowDescription. selectCase records the chosen case in the profile before loading AreaScene,
 * where AreaManager reads it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class CaseController : MonoBehaviour
{
    public TextAsset caseDescAsset;

    [SerializeField]
    private CaseItem[] items;

    [SerializeField]
    private DialogCase dialog;

    GameObject descriptionObj;
    TextMesh descText;

    string[] caseDesc;

    void Awake()
    {
        print("Masuk ke Case Scene!");
        // Reset Tween
        DOTween.Clear(true);

        // Initializing
        Data.instance.activeProfile.setCase(items);
        Case[] cases = Data.instance.activeProfile.cases;

        // items and the profile's cases are matched by index, so cases needs at least as many
        // entries as items.
        for (int i = 0; i < items.Length; i++)
        {
            items[i].IsOpen = cases[i].isOpen;
            items[i].ID = i;
            items[i].Controller = this;
        }

        // Hide all first
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }

        // Playing Opening Dialog
        if (Data.instance.activeProfile.IsNew)
        {
            // IsNew is cleared and saved before the opening dialog starts, so the opening plays
            // once per saved profile.
            Data.instance.activeProfile.IsNew = false;
            Data.instance.Save();
            dialog.gameObject.SetActive(true);
            dialog.StartDialog("Opening");
        }
        else if(Data.instance.activeProfile.endingSequence == 1){
            dialog.gameObject.SetActive(true);
            dialog.StartDialog("Ending");
        }
        else
        {
            openAnimation();
        }

        // Put BGM
        SoundMaster.Instance.playMusic("menu");
    }

    void Start()
    {
        caseDesc = caseDescAsset.text.Split(new char[] { '\n' });
        descriptionObj = transform.Find("Description").gameObject;
        descText = descriptionObj.GetComponentInChildren<TextMesh>();
        ShowDescription(-1);
    }

    public void selectCase(CaseItem cas)
    {
        // Both the item's own flag and the profile's saved flag must be open.
        if (cas.IsOpen && Data.instance.activeProfile.cases[cas.ID].isOpen)
        {
            Data.instance.activeProfile.currentCase = cas.ID;
            DOTween.Clear(true);
            SceneManager.LoadScene("AreaScene");
        }
    }

    public void ShowDescription(int id)
    {
        // Any out-of-range id, such as the -1 passed from Start, hides the description.
        if(id < 0 || id >= caseDesc.Length){
            descriptionObj.SetActive(false);
        }
        else{
            descText.text = caseDesc[id];
            descriptionObj.SetActive(true);
        }

    }

    public void goToEndingScene(){
        SceneManager.LoadScene("EndingStory");
    }

    public void goToOpeningScene()
    {
        SceneManager.LoadScene("OpeningStory");
    }

    public void disableCaseCollider(){
        foreach (CaseItem cas in items)
        {
            cas.GetComponent<Collider2D>().enabled = false;
        }

    }

    public void openAnimation(){
        

        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }

        for (int i=0; i<items.Length; i++){
            var sr = items[i].GetComponent<SpriteRenderer>();
            // Each item is unclickable while it fades in; its former collider state is restored
            // when the fade ends.
            var colliderEnabled = sr.GetComponent<Collider2D>().enabled;
            sr.GetComponent<Collider2D>().enabled = false;
            var c = sr.color;
            // The fade targets the alpha read before it is zeroed and is staggered by 0.1 s per
            // item, so item 3 starts at 0.3 s.
            sr.DOFade(c.a, 0.5f).SetDelay(i * 0.1f).OnStart(()=>{SoundMaster.Instance.playSfx("cring");}).OnComplete(()=>{sr.GetComponent<Collider2D>().enabled = colliderEnabled;});
            c.a = 0;
            sr.color = c;
        }
    }
}
