/*
 * Opens the privacy policy web page in the browser when pressed.
 */
using UnityEngine;

public class OpenPrivacy : MonoBehaviour
{
	public void OnOpenPressed ()
    {
        Application.OpenURL("https://studio.example/privacy/com.example.cats");
    }
}
