/*
 * Passes the snapshot and camera-switch button clicks to the assigned CameraLoader2.
 */
using UnityEngine;

public class ButtonsController : MonoBehaviour
{
    public CameraLoader2 camLoader;
    public void OnSnapshotButtonClick()
    {
        camLoader.TakeMyPhoto();
    }
    public void OnInvertCameraClick()
    {
        Debug.Log("Clicked invert");
        camLoader.ChangeDevice();
    }
}
