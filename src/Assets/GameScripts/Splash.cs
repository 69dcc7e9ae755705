/*
 * Shows a run of logos at startup and then loads the "Loading" scene. Logos come from image files
 * CompanyLogo1, 2, … in a Logo folder beside the application's data folder, or failing that from
 * Resources as Logos/CompanyLogo1 to 6. The scene object "LOgo" shows the first logo and clones
 * show the rest behind it. Start fades the renderers out two seconds apart, then fades this
 * object's renderer back in before loading.
 */
using System.Collections.Generic;

using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Splash : MonoBehaviour
{
    List<SpriteRenderer> logoSprites;
    // Use this for initialization
    void Start ()
    {
        // Forces a 1920×1080 resolution, with the fullscreen choice taken from Option.Instance.
        Screen.SetResolution(1920, 1080, Option.Instance.isFullScreen);
        InitLogos();
        if (logoSprites.Count > 1)
        {
            List<SpriteRenderer> tempList = new List<SpriteRenderer>();
            tempList.Add(GetComponent<SpriteRenderer>());

            // The fade list is this object's renderer followed by every logo renderer except the
            // last.
            for (int i = 1; i < logoSprites.Count; ++i)
            {
                tempList.Add(logoSprites[i - 1]);
            }


            for (int i = 0; i < tempList.Count; ++i)
            {
                // Renderer i fades out at 2·i s. Example with 3 logos: the list holds this
                // object's renderer, logo 0 and logo 1, fading at 0, 2 and 4 s. This object's
                // renderer then fades in at 6 s, and the scene loads at 6.5 s.
                tempList[i].DOFade(0, 0.5f).SetDelay(i * 2);
            }

            GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetDelay(tempList.Count * 2).OnComplete(() =>
            {
                SceneManager.LoadScene("Loading");
            });
        }
        else
        {
            GetComponent<SpriteRenderer>().DOFade(0, 0.5f);

            GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetDelay(2).OnComplete(() =>
            {
                SceneManager.LoadScene("Loading");
            });
        }
	}

    void InitLogos()
    {
        logoSprites = new List<SpriteRenderer>();

        // Cuts dataPath after its last slash to reach its parent folder. For example,
        // "X/Game_Data" becomes "X/", which gives "X/Logo/CompanyLogo".
        string logoPath = Application.dataPath;
        int usedSlash = logoPath.LastIndexOf("/");
        logoPath = logoPath.Substring(0, usedSlash + 1);

        logoPath += "Logo/CompanyLogo";
        List<string> realLogopaths = new List<string>();

        // Tries indices 1 to 5 and stops at the first missing one, so with no file 2 only
        // CompanyLogo1 is used.
        for (int i = 1; i < 6; ++i)
        {
            string tempPath = GetLogoPath(logoPath, i);
            if (tempPath == string.Empty)
            {
                break;
            }

            realLogopaths.Add(tempPath);
        }

        List<Sprite> sprites = new List<Sprite>();


        if (realLogopaths.Count > 0)
        {
            for (int i = 0; i < realLogopaths.Count; ++i)
            {
                sprites.Add(LoadSprite(realLogopaths[i]));
            }
        }
        else
        {
            sprites = new List<Sprite>();
            // Resources fallback tries indices 1 to 6, also stopping at the first missing texture.
            for (int i = 1; i < 7; ++i)
            {
                string spritePath = "Logos/CompanyLogo" + i.ToString();
                Texture2D texture2D = Resources.Load(spritePath) as Texture2D;
                if (texture2D)
                {
                    Sprite loadedSprite = Sprite.Create(texture2D, new Rect(0.0f, 0.0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), 100.0f);
                    sprites.Add(loadedSprite);
                }
                else
                {
                    break;
                }
            }
        }

        if (sprites.Count > 0)
        {
            SpriteRenderer renderer = GameObject.Find("LOgo").GetComponent < SpriteRenderer>();
            renderer.sprite = sprites[0];
            logoSprites.Add(renderer);
            for (int i = 1; i < sprites.Count; ++i)
            {
                // Each clone is created without a parent, and its sortingOrder of −i puts each
                // later logo further behind the first.
                Transform newTransform = Instantiate(renderer.transform);
                newTransform.name = renderer.name + i;
                newTransform.localPosition = Vector3.zero;
                newTransform.localRotation = Quaternion.identity;
                SpriteRenderer newRenderer = newTransform.GetComponent<SpriteRenderer>();
                newRenderer.sortingOrder = -i;
                newRenderer.sprite = sprites[i];
                logoSprites.Add(newRenderer);
            }
        }
    }

    /// <summary>
    /// Tries .jpg, .jpeg and .png in that order, and the first existing file wins. An empty result
    /// ends the scan in InitLogos.
    /// </summary>
    string GetLogoPath(string path, int index)
    {
        string[] extensions = { ".jpg", ".jpeg", ".png" };
        for (int i = 0; i < extensions.Length; ++i)
        {
            string tempSearch = path + index.ToString() + extensions[i];
            if (File.Exists(tempSearch))
            {
                return tempSearch;
            }
        }
        return string.Empty;
    }
    Sprite LoadSprite(string path)
    {
        Texture2D texture = LoadTexture(path);

        // Uses the whole texture, a centre pivot and 100 pixels per unit.
        Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
        return sprite;
    }
    Texture2D LoadTexture(string path)
    {
        Texture2D Tex2D;
        byte[] FileData;

        
        FileData = File.ReadAllBytes(path);
        // The 2×2 size is only a starting size; LoadImage resizes the texture to the decoded
        // image.
        Tex2D = new Texture2D(2, 2);
        Tex2D.LoadImage(FileData);
        
        return Tex2D;
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
