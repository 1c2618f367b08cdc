/*
 * Hides the assigned panel when its close button is pressed.
 */
using UnityEngine;

public class CloseInfoPanel : MonoBehaviour {
    public GameObject panel;
    public void OnClosePAnelPress()
    {
        panel.SetActive(false);
    }
}
