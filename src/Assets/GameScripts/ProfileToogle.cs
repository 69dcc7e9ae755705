/*
 * Attaches one public string id to a GameObject, editable in the Unity inspector.
 */
using UnityEngine;

public class ProfileToogle : MonoBehaviour
{
    public string id;
}
