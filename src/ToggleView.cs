/*
 * Shows or hides one GameObject, either by flipping its active state or by setting it directly.
 */
using UnityEngine;

public class ToggleView : MonoBehaviour
{
    public GameObject hideMe;

    public void ToggleGameObject()
    {
        ToggleGameObject(!hideMe.activeSelf);
    }

    public void ToggleGameObject(bool active)
    {
        hideMe.SetActive(active);
    }
}
