/*
 * Runs one hidden-object round. Start picks which child Item objects stay in play, writes their
 * names into the supplied Text slots and resets the score, hint and timer state. Update then
 * advances the timers and turns each left click into either a find or a wrong click. itemClicked
 * scores a find, flies the item to its slot (or, for the evidence item, to the manager's
 * ghost-found display), refills the slot with a name not yet shown, and calls win once every slot
 * is empty. Particle objects are pooled through GetParticle, and the manager and the three Text
 * references must be set before Start runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class HiddenObjectController : MonoBehaviour
{
    /// <summary>
    /// Points per found item, and the unit for every bonus below and for the 50x ghost capture
    /// reward.
    /// </summary>
    const int STANDARD_SCORE = 200;
    /// <summary>
    /// Misses needed to start a lockout: the fifth miss, each within the cooldown window of the
    /// last, starts a 5-second penalty.
    /// </summary>
    const int STANDARD_WRONG_CLICK = 5;
    const float STANDARD_TIME_PUNISH = 5f;
    /// <summary>
    /// Besides timing misses, this value is reused as the 1.5x scale of a found item's pulse and as
    /// the delay before the score text fades.
    /// </summary>
    const float STANDARD_WRONG_CD_TIME = 1.5f;
    /// <summary>
    /// Seconds after a find during which the next find counts as a fast find.
    /// </summary>
    const float FAST_FIND_TIME = 2f;
    const float GAME_TIME = 300f;

    [SerializeField]
    Sprite evidencefound;
    [SerializeField]
    Item[] items;
    [SerializeField]
    int items_number;
    [SerializeField]
    int hint_number;

    [SerializeField]
    int caseID;
    [SerializeField]
    int areaID;
    [SerializeField]
    int stageID;

    [SerializeField]
    GameObject correctParticle;
    [SerializeField]
    GameObject starPrefabs;
    /// <summary>
    /// Pool of idle particle objects, matched by name in GetParticle; objects are added back when
    /// their animations finish.
    /// </summary>
    List<GameObject> listParticleDeactive;
    
    [SerializeField]
    GameObject hintParticle;
    HiddenObjectManage manager;
    Text[] listText;
    Text hintText;
    Text timerText;
    /// <summary>
    /// Items still to find, in the order their names fill the listText slots; entries are removed
    /// as they are found.
    /// </summary>
    List<Item> items_list;

    int score;
    int fastFind;
    float cdFastFind;
    float playTime;
    int numberHint;
    float timePunish;
    float cdTimeWrong;
    int wrongClick;
    /// <summary>
    /// Play time in seconds at which the ghost appears; zero or less means no ghost is pending.
    /// </summary>
    float timeghost;
    bool won;

    #region Get Set

    public HiddenObjectManage Manager
    {
        set
        {
            manager = value;
        }
    }

    public int CaseID
    {
        get
        {
            return caseID;
        }
    }

    public int AreaID
    {
        get
        {
            return areaID;
        }
    }

    public int StageID
    {
        get
        {
            return stageID;
        }
    }

    public int Score
    {
        get
        {
            return score;
        }
    }

    public Text[] ListText
    {
        set
        {
            listText = value;
        }
    }

    public Text HintText
    {
        set
        {
            hintText = value;
        }
    }

    public Text TimerText
    {
        set
        {
            timerText=value;
        }
    }

    public int BonusFastFind
    {
        get
        {
            return fastFind*STANDARD_SCORE;
        }
    }

    public int BonusPlayTime
    {
        get
        {
            // Unused time in minutes times 200, e.g. finishing at playTime 150 gives
            // (300-150)/60*200 = 500; play past 300 seconds clamps to 0.
            return Mathf.FloorToInt(Mathf.Clamp(GAME_TIME-playTime, 0, GAME_TIME)/60f*STANDARD_SCORE);
        }
    }

    public int BonusHint
    {
        get
        {
            return numberHint*STANDARD_SCORE;
        }
    }

    public int HintUsed
    {
        get
        {
            // Hints spent, counted from the starting allowance.
            return hint_number-numberHint;
        }
    }

    public float PlayTime
    {
        get
        {
            return playTime;
        }
    }
    #endregion
    void Start()
    {
        // Replaces the serialized array with the child Items, so child order matters: index 0 is
        // treated as the evidence item.
        items = GetComponentsInChildren<Item>();
        listParticleDeactive = new List<GameObject>();
        // Prewarms the pool with two objects of each particle kind, parked far off-screen.
        for (int i = 0; i < 2; i++)
        {
            GameObject g = Instantiate(correctParticle);
            g.name = "particleCorrect";
            g.transform.position = new Vector2(10000, 10000);
            listParticleDeactive.Add(g);

            g = Instantiate(starPrefabs);
            g.name = "particleStar";
            g.transform.position = new Vector2(10000, 10000);
            listParticleDeactive.Add(g);

            g = Instantiate(hintParticle);
            g.name = "particleHint";
            g.transform.position = new Vector2(10000, 10000);
            listParticleDeactive.Add(g);
        }



        //Change items name to capitalize
        foreach (Item i in items)
        {
            // E.g. "old_red_lamp" becomes "Old Red Lamp "; the trailing space is cut when the name
            // is stored.
            string temp = i.name.Replace('_', ' ');
            string[] words = temp.Split(' ');
            temp = string.Empty;
            foreach (string s in words)
            {
                if (s.Length > 0)
                {
                    temp += s[0].ToString().ToUpper() + s.Substring(1) + " ";
                }
            }
            i.name = temp.Substring(0, temp.Length - 1);
        }

        items_list = new List<Item>(items);

        // Whether this stage's evidence was already found decides if the first child is removed or
        // flagged as evidence.
        bool evidence = Data.instance.activeProfile.CurrentCase.CurrentArea.CurrentStage.alreadyFound;

        if (evidence)
        {
            Destroy(items_list[0].gameObject);
            items_list.RemoveAt(0);
        }
        else
        {
            items_list[0].isEvidence = true;
        }

        // With evidence still in play, the random removal starts at index 1 so it can never drop
        // the evidence.
        int minItem = evidence?0:1;

        //Randomize the list and remove some
        for (int i = 0; i < items.Length - items_number; i++)
        {
            // Removes items.Length - items_number entries; e.g. 12 children with items_number 8
            // leaves 8 items, or 7 when the evidence was removed above.
            int randIndex = UnityEngine.Random.Range(minItem, items_list.Count);


            items_list.RemoveAt(randIndex);
        }

        if (!evidence)
        {
            // Swaps the evidence with a random entry so its name is not always listed first.
            int randID = UnityEngine.Random.Range(0, items_list.Count);
            if (randID != 0)
            {
                Item temp = items_list[0];
                Item another = items_list[randID];
                items_list[randID] = temp;
                items_list[0] = another;

            }
        }


        // Only the first min(items, slots) names are shown; the rest wait to refill slots as finds
        // are made.
        for (int c = 0, p = items_list.Count < listText.Length? items_list.Count: listText.Length; c < p; c++)
        {
            listText[c].text = items_list[c].name;
        }
        score = 0;
        fastFind = 0;
        cdFastFind = 0;
        playTime = 0;
        numberHint = hint_number;
        hintText.text = numberHint.ToString();

        wrongClick = 0;
        cdTimeWrong = 0;
        timePunish = 0;

        // Range(0,10) yields 0 to 9, so a ghost is chosen 6 times in 10, and only while the case
        // has fewer than 4 captures; picking the "ghostTut" ghost means no ghost this round.
        if(UnityEngine.Random.Range(0,10) > 3 && Data.instance.activeProfile.CurrentCase.ghostTimeCapture < 4){
            Ghost[] ghosts = GetComponentsInChildren<Ghost>(true);
            if(ghosts.Length > 0){
                Ghost temp = ghosts[UnityEngine.Random.Range(0, ghosts.Length)];
                if(temp.transform.name!="ghostTut"){
                    manager.ghost = temp;
                    // The ghost appears between 5 and 60 seconds into play.
                    timeghost= UnityEngine.Random.Range(5f, 60f);
                }
            }
        }
        SoundMaster.Instance.playMusic("MainGame");
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space) && Cheat.isActive()) {
            score = 100000;
            win();
        }
        if(Input.GetKeyDown(KeyCode.Alpha1) && Cheat.isActive())    {
            manager.ShowTut(1);
        }
        if(Input.GetKeyDown(KeyCode.Alpha2) && Cheat.isActive())    {
            manager.ShowTut(2);
        }
        if(Input.GetKeyDown(KeyCode.Alpha3) && Cheat.isActive())    {
            manager.ShowTut(3);
        }

        if (cdFastFind > 0)
        {
            cdFastFind -= Time.deltaTime;
            if (cdFastFind < 0)
                cdFastFind = 0;
        }
        playTime+=Time.deltaTime;
        // E.g. playTime 125.7 shows "02:05".
        timerText.text = ((int)(playTime/60f)).ToString("00")+":"+((int)(playTime%60f)).ToString("00");
        if(playTime >= timeghost && timeghost>0){
            // Set to -1 so the ghost is shown only once.
            timeghost = -1;
            showGhost();
        }
        // During a penalty clicks are ignored; when it ends the miss count resets and the manager
        // hides the penalty display.
        if(timePunish>0){
            timePunish-=Time.deltaTime;
            if(timePunish<=0){
                wrongClick = 0;
                timePunish = 0;
                manager.PinaltyHide();
            }
        }
        else{
            // Misses only accumulate while they come within 1.5 seconds of each other; once this
            // window runs out the count resets.
            if(cdTimeWrong > 0){
                cdTimeWrong-=Time.deltaTime;
                if(cdTimeWrong<=0){
                    wrongClick = 0;
                }
            }
            if (Input.GetMouseButtonDown(0))
            {
                // All colliders under the pointer are tested, but only those with an Item; the
                // loop stops at the first accepted find, so overlapping items give at most one
                // find per click.
                Collider2D[] cols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));

                print(cols.Length);
                Collider2D[] Icol = Array.FindAll(cols, s => s.GetComponent<Item>() != null);
                bool wrong = true;
                foreach (Collider2D col in Icol)
                {
                    if (itemClicked(col.GetComponent<Item>()))
                    {
                        wrong = false;
                        break;
                    }
                }
                if (wrong)
                {
                    SoundMaster.Instance.playSfx("nomatch");
                    wrongClick++;
                    print(wrongClick);
                    // The fifth miss starts the lockout; any earlier miss restarts the 1.5-second
                    // window.
                    if (wrongClick >= STANDARD_WRONG_CLICK)
                    {
                        print(wrongClick);
                        timePunish = STANDARD_TIME_PUNISH;
                        manager.PinaltyShow();
                    }
                    else
                        cdTimeWrong = STANDARD_WRONG_CD_TIME;
                }
            }
        }
    }

    /// <summary>
    /// Picks a random non-empty slot, looks up the item with that name, and raises it to layer2 for
    /// one second while the hint particle plays there. It returns without spending a hint if none
    /// are left, no slot is filled or no item matches.
    /// </summary>
    public void Hint()
    {
        if (numberHint == 0) return;
        Text[] list = Array.FindAll(listText, s => s.text.Length> 0);
        if (list.Length == 0) return;
        int randID = UnityEngine.Random.Range(0, list.Length);
        Item i = items_list.Find(s => s.name == list[randID].text);
        if (i == null) return;
        Transform tf = i.transform;
        numberHint--;
        tf.GetComponentInChildren<Renderer>().sortingLayerName="layer2";
        // A DOMove to the current position acts only as a one-second timer for its OnComplete.
        tf.DOMove(tf.transform.position,1f).OnComplete(
            ()=>{tf.GetComponentInChildren<Renderer>().sortingLayerName="Default";}
        );
        GameObject g = GetParticle("particleHint",hintParticle);
        g.transform.position = tf.transform.position;
        foreach (ParticleSystem p in g.GetComponentsInChildren<ParticleSystem>())
        {
            p.Play();
        }
        g.transform.DOMove(g.transform.position, 1f).OnComplete(() => listParticleDeactive.Add(g));
        SoundMaster.Instance.playSfx("hint");
        hintText.text = numberHint.ToString();

    }

    /// <summary>
    /// Accepts an item only if its name is currently shown in a slot, so items still waiting for a
    /// slot are rejected. It returns true on a find; a rejected item clears the fast-find window.
    /// </summary>
    public bool itemClicked(Item item)
    {
        Text text = Array.Find(listText, s => s.text == item.name);
        if (text != null)
        {
            int index = items_list.FindIndex(s => s == item);
            items_list.RemoveAt(index);
            // Jumps any running tween on a "hint" child to its end state.
            Transform hint = item.transform.Find("hint");
            if (hint != null)
                DOTween.Complete(hint, true);

            SoundMaster.Instance.playSfx("itemfound");
            GameObject particle = GetParticle("particleCorrect",correctParticle);
            Vector3 temp = item.transform.position;
            foreach (ParticleSystem p in particle.GetComponentsInChildren<ParticleSystem>())
            {
                p.Play();
            }
            // Score text rises 0.5 units over one second while fading in, then after a 1.5-second
            // delay moves back over 0.5 seconds while fading out; alpha steps 0.1 per tween
            // update.
            TextMesh[] scoretexts = particle.GetComponentsInChildren<TextMesh>();
            foreach (TextMesh scoretext in scoretexts)
            {
                scoretext.text = STANDARD_SCORE.ToString();
                scoretext.GetComponent<Renderer>().sortingOrder = 80;
                scoretext.GetComponent<Renderer>().sortingLayerName = "layer2";
                Color tempColor = scoretext.color;
                tempColor.a = 0;
                scoretext.color = tempColor;
                scoretext.transform.DOLocalMoveY(scoretext.transform.localPosition.y + 0.5f, 1f).OnUpdate(() =>
                {
                    Color tempColor2 = scoretext.color;
                    tempColor2.a = Mathf.Clamp(tempColor2.a + 0.1f, 0, 1);
                    scoretext.color = tempColor2;

                }).SetEase(Ease.OutCubic);
                scoretext.transform.DOLocalMoveY(scoretext.transform.localPosition.y, 0.5f).OnUpdate(() =>
                {
                    Color tempColor2 = scoretext.color;
                    tempColor2.a = Mathf.Clamp(tempColor2.a - 0.1f, 0, 1);
                    scoretext.color = tempColor2;

                }).SetEase(Ease.OutCubic).SetDelay(STANDARD_WRONG_CD_TIME);
            }

            temp.z = particle.transform.position.z;
            particle.transform.position = temp;

            item.GetComponent<SpriteRenderer>().sortingLayerName="layer2";

            // Evidence grows to 1.5x and then shrinks to zero over two half-second tweens, while
            // other items pulse to 1.5x and back; either way the particle is stopped and returned
            // to the pool at the end.
            if(item.isEvidence){
                item.transform.DOScale(item.transform.localScale*STANDARD_WRONG_CD_TIME,0.5f).SetEase(Ease.Linear);
                item.transform.DOScale(item.transform.localScale*0,0.5f).
                                SetEase(Ease.Linear).
                                SetDelay(0.5f).
                                OnComplete(()=>{
                                    foreach(ParticleSystem p in particle.GetComponentsInChildren<ParticleSystem>())
                                        p.Stop();
                                    listParticleDeactive.Add(particle);
                                });
            }
            else{
                item.transform.DOScale(item.transform.localScale * STANDARD_WRONG_CD_TIME, 0.5f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).OnComplete(() =>
                {
                    foreach (ParticleSystem p in particle.GetComponentsInChildren<ParticleSystem>())
                        p.Stop();
                    listParticleDeactive.Add(particle);
                });
            }

            GameObject particleStar = GetParticle("particleStar",starPrefabs);
            // Parenting the star particle to the item keeps it on the item during the flight.
            particleStar.transform.SetParent(item.transform);
            particleStar.transform.localPosition = Vector3.zero;

            temp = item.transform.position;
            temp.z -= 0.1f;
            item.transform.position = temp;
            // The item flies to its slot's Text, or the evidence to the first child of
            // manager.ghostFound, staying 0.1 in front on z.
            temp = item.isEvidence?manager.ghostFound.transform.GetChild(0).position : text.transform.position;
            temp.z = item.transform.position.z - 0.1f;
            GameObject goItem = item.gameObject;
            item.transform.DOMove(temp,0.8f).SetDelay(1f).OnStart(()=>{
                particleStar.GetComponent<ParticleSystem>().Play();
            })
            .OnComplete(()=>{
                // After the flight the slot is refilled with an item name that no slot shows; the
                // loop runs from the list's end to its start and keeps the last match, the
                // earliest such item. If no such item exists the slot is cleared.
                if(items_list.Exists(s => Array.FindIndex(listText, t => t.text == s.name) < 0)){
                    for(int i=1; i <= items_list.Count; i++){
                        string str = items_list[items_list.Count-i].name;
                        if(Array.FindIndex(listText, s=>s.text == str)<0){
                            text.text = str;
                        }
                    }
                }else{
                    text.text = string.Empty;
                }
                text.color = new Color(1f, 1f,1f);
                particleStar.transform.SetParent(null);
                particleStar.GetComponent<ParticleSystem>().Stop();
                listParticleDeactive.Add(particleStar);
                
                // Ordinary items are destroyed here and the win is checked; the evidence is
                // destroyed by the scale and fade chain below.
                if(!item.isEvidence){
                    Destroy(goItem);
                    if(Array.FindAll(listText, s => s.text != string.Empty).Length == 0){
                        win();
                    }
                }
            });
            if(item.isEvidence){
                print(manager.ghostFound.transform.GetChild(0).GetChild(0).localScale.x + "*" + manager.ghostFound.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.bounds.size);
                temp = manager.ghostFound.transform.GetChild(0).GetChild(0).localScale.x 
                        * manager.ghostFound.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.bounds.size;
                Vector3 goItemSize = goItem.GetComponent<SpriteRenderer>().bounds.size;
                temp.x /= goItemSize.x;
                temp.y /= goItemSize.y;
                temp.x = temp.y = 1.5f;
                print("Scale is " + temp);
                // After a one-second delay the evidence scales over 4 seconds and fades over one,
                // and then it is destroyed and the win is checked.
                goItem.transform.DOScale(temp,4f).OnComplete(()=>{
                    goItem.GetComponent<SpriteRenderer>().DOFade(0,1f).OnComplete(
                        ()=>{
                            Destroy(goItem);
                            if(Array.FindAll(listText, s => s.text != string.Empty).Length == 0){
                                win();
                            }
                        }
                    );
                }).SetDelay(1);
            }
            // Score and fast-find state update at once, before any animation finishes.
            score += STANDARD_SCORE;
            if (cdFastFind > 0)
                fastFind++;
            cdFastFind = FAST_FIND_TIME;

            if(item.isEvidence){
                manager.evidenceFound(evidencefound);
            }

            // Only the Item component is removed, so the GameObject stays for the animations but
            // no longer passes the Item filter on clicks.
            Destroy(item);
            return true;
        }
        else
            cdFastFind = 0;
        return false;
    }

    /// <summary>
    /// The won flag makes this run once. If the component is enabled, the manager is told at once
    /// and disabling the component stops Update; otherwise the call waits about a second in a
    /// coroutine.
    /// </summary>
    void win(){
        if (won)
            return;
        won = true;
        if (enabled)
        {
            manager.Win();
            enabled = false;
        }
        else
        {
            StartCoroutine(winEnumerator());
        }
    }

    IEnumerator winEnumerator()
    {
        float timer = 0;
        // Counts frame time until roughly one second has passed.
        while (timer < 1f)
        {
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        manager.Win();
    }

    /// <summary>
    /// Reuses the first pooled object with that name, taking it out of the pool, or else creates a
    /// new one; callers add it back when done.
    /// </summary>
    GameObject GetParticle(string name, GameObject prefabs){
        GameObject g;
        int objIndex = listParticleDeactive.FindIndex(s=>s.name == name);
        if(objIndex<0){
            g = Instantiate(prefabs);
            g.name = name;
        }else{
            g = listParticleDeactive[objIndex];
            listParticleDeactive.RemoveAt(objIndex);
        }
        return g;
    }

    void showGhost(){
        manager.showGhost();
    }

    /// <summary>
    /// A positive time shows the ghost once playTime reaches it, or on the next frame if it has
    /// already passed.
    /// </summary>
    public void setTimeGhost(float time){
        timeghost=time;
    }

    public void captureGhost(){
        // A capture is worth 50 * 200 = 10000 points and counts toward the 4-capture limit checked
        // in Start.
        score+=STANDARD_SCORE*50;
        Data.instance.activeProfile.CurrentCase.ghostTimeCapture++;
    }
}
