/*
 * While the magnify image or the camera image is active, this follows the mouse each frame. It
 * places the lens UI under the pointer and moves a second camera to the matching world point. It
 * then renders that camera into a new texture and shows it as the active image's sprite. Update
 * does the positioning and RenderView does the capture. The image and sprite fields keep the
 * previous frame's objects so they can be destroyed before they are replaced.
 */
using UnityEngine;
using UnityEngine.UI;

public class Magnify : MonoBehaviour
{
    [SerializeField]
    public Camera magnifyCamera;
    [SerializeField]
    Image magnifyImage, cameraImage;

    Texture2D image;
    Sprite sprite;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (magnifyImage.gameObject.activeInHierarchy || cameraImage.gameObject.activeInHierarchy)
        {
            // If both images are active, magnifyImage is used.
            Image img = magnifyImage.gameObject.activeInHierarchy ? magnifyImage : cameraImage;

            Vector3 screenPos = Input.mousePosition;
            // Clamping keeps the lens on screen while the cursor is outside the window.
            screenPos.x = Mathf.Clamp(screenPos.x, 0, Screen.width);
            screenPos.y = Mathf.Clamp(screenPos.y, 0, Screen.height);
            print(screenPos);
            Vector2 panelSize = img.transform.parent.parent.parent.parent.GetComponent<RectTransform>().sizeDelta;
            print(panelSize);
            print(Screen.width + "x" + Screen.height);
            Vector3 pos = screenPos;
            // Screen pixels are scaled to the size of the panel four levels up. For example, on a
            // 1920-wide screen with a 960-wide panel, mouse x 1000 becomes 500.
            pos.x *= panelSize.x / Screen.width;
            pos.y *= panelSize.y / Screen.height;
            print(pos);
            img.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition3D = pos;


            Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
            // The camera keeps its own depth, so only x and y follow the pointer.
            worldPos.z = magnifyCamera.transform.position.z;

            magnifyCamera.transform.position = worldPos;
            RenderView();
        }
    }

    void RenderView()
    {
        RenderTexture temp = RenderTexture.active;
        // ReadPixels reads from RenderTexture.active, so the target texture must be made active
        // first and the old one restored afterwards.
        RenderTexture.active = magnifyCamera.targetTexture;
        magnifyCamera.Render();

        // The previous frame's texture and sprite are destroyed so a new pair each frame does not
        // pile up.
        Destroy(image);
        image = new Texture2D(magnifyCamera.targetTexture.width, magnifyCamera.targetTexture.height);
        image.ReadPixels(new Rect(0, 0, magnifyCamera.targetTexture.width, magnifyCamera.targetTexture.height), 0, 0);
        image.Apply();
        RenderTexture.active = temp;

        Image img = magnifyImage.gameObject.activeInHierarchy ? magnifyImage : cameraImage;
        Destroy(sprite);
        img.sprite = sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
    }
}
