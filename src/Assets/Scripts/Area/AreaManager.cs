using UnityEngine;
using System;

public class AreaManager : MonoBehaviour {

    [SerializeField]
    private GameObject[] areaPrefabs;

    [SerializeField]
    private SpriteRenderer blackblock;

	// Use this for initialization
	void Awake () {
        Instantiate(Array.Find<GameObject>(areaPrefabs, s => s.GetComponent<AreaController>().CaseID == 
            Data.instance.activeProfile.currentCase)).GetComponent<AreaController>().blackblock = blackblock;
	}

    // Update is called once per frame
    void Update () {
	}
}
