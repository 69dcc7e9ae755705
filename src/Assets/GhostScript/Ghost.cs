/*
 * Shows its GameObject and plays its attached Animation; endAnim then destroys the whole
 * GameObject.
 */
using UnityEngine;

public class Ghost : MonoBehaviour
{
	public void startAnim()
    {
        gameObject.SetActive(true);

        GetComponent<Animation>().Play();
        enabled = true;
    }

    public void endAnim()
    {
        Destroy(gameObject);
    }
}
