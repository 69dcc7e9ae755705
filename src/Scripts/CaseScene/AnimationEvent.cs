using UnityEngine;

public class AnimationEvent : MonoBehaviour {

    [SerializeField]
    private DialogOpeningStory story;
    [SerializeField]
    private Transform[] trans;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void next(){
		story.NextText();
	}

	public void tree(int idTree, int speed){
	}
}
