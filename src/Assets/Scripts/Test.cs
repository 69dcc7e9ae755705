/*
 * Stays alive across scene loads and resizes the main camera's viewport to a centred 16:9 area
 * whenever the scene or the main camera changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Test : MonoBehaviour
{
    private int id;
    private Camera cam;
    float newAspectRatio = 16f / 9f;

    void Start()
    {
        id = SceneManager.GetActiveScene().buildIndex;
        DontDestroyOnLoad(this.gameObject);
    }
    void Update()
    {
        if (id != SceneManager.GetActiveScene().buildIndex || cam != Camera.main)
        {
            id = SceneManager.GetActiveScene().buildIndex;
            cam = Camera.main;
            // Target aspect divided by screen aspect. E.g. a 4:3 screen gives 1.33, so the height
            // shrinks to 0.75 with bars above and below; a 21:9 screen gives about 0.76, so the
            // width shrinks instead.
            float scaleheight = newAspectRatio / Camera.main.aspect;
            if (scaleheight < 1.0f)
            {
                Camera.main.rect = new Rect((1.0f - scaleheight) / 2.0f, 0, scaleheight, 1.0f);
            }
            else
            {
                scaleheight = 1.0f / scaleheight;
                Camera.main.rect = new Rect(0, (1.0f - scaleheight) / 2.0f, 1.0f, scaleheight);
            }
        }

    }
}
