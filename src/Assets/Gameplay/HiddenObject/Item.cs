using UnityEngine;

public class Item : MonoBehaviour
{

    public bool isEvidence;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnMouseDown()
    {
    }
}
