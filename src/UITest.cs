/*
 * Unparents this object at startup and moves it to the world origin.
 */
using UnityEngine;

public class UITest : MonoBehaviour
{
    void Start()
    {
        transform.parent = null;
        transform.position = Vector3.zero;
    }
}
