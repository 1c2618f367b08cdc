/*
 * Opens a store search page through a market URL when pressed.
 */
using UnityEngine;

public class OpenOtherGames : MonoBehaviour
{
	
	public void OnOpenPressed ()
    {
        Application.OpenURL("market://search?q=pub:Sample+Studio");
    }
}
