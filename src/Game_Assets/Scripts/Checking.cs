/*
 * At Start, gathers the sprite and object name of every Item under the goIn objects into parallel
 * arrays. Each next() call then shows the following pair in the Image and Text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Checking : MonoBehaviour
{
    [SerializeField]
    private Text name_text;
    [SerializeField]
    private Image image;

    private Sprite[] list_image;

    private string[] list_name;

    [SerializeField]
    private GameObject[] goIn;

    private int idx;
    // Start is called before the first frame update
    void Start()
    {
        // This local list shadows the image field; the field is only used in next().
        List<Sprite> image = new List<Sprite>();
        List<string> ids = new List<string>();

        foreach(GameObject obj in goIn)
        {
            Item[] item = obj.GetComponentsInChildren<Item>();
            foreach(Item i in item)
            {
                image.Add(i.GetComponent<SpriteRenderer>().sprite);
                ids.Add(i.name);
            }
        }

        list_image = image.ToArray();
        list_name = ids.ToArray();

        idx = 0;
    }

    public void next()
    {
        // Once every pair has been shown, idx equals the length and further calls change nothing.
        if (idx < list_image.Length)
        {
            image.sprite = list_image[idx];
            name_text.text = list_name[idx];
            idx++;
        }
    }
}
