/*
 * Shows a device camera feed in the attached RawImage and turns one frame into a saved photo.
 * CreateWebCamTexture asks for camera permission and checks it through Android before starting the
 * feed. TakeMyPhoto captures a frame and turns it a quarter turn. It then writes it as a PNG under
 * the persistent data path, stores that path in PlayerPrefs, shows it on PhotoCam and FinalImage,
 * and asks ScanImageScript to scan. The clicked and isChanging flags stop repeat taps from
 * starting overlapping coroutines; PanelMover clears clicked when its photo slide ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

[RequireComponent(typeof(RawImage))]
[RequireComponent(typeof(AspectRatioFitter))]
public class CameraLoader2 : MonoBehaviour
{
    private WebCamTexture webCamTexture;
    string yourPath;
    RawImage img;
    RawImage photoCam;
    RawImage finalImage;
    RawImage finalImage2;
    ScanImageScript sis;
    AspectRatioFitter rawImageARF;

    private WebCamDevice[] dvcs;
    int currentDvc = 0;
    public bool clicked = false;

    bool isChanging = false;
    private RectTransform rt;

    void Start()
    {

        rt = GetComponent<RectTransform>();

        dvcs = WebCamTexture.devices;

        img = GetComponent<RawImage>();
        rawImageARF = gameObject.GetComponent<AspectRatioFitter>();
        yourPath = Application.persistentDataPath;
        photoCam = GameObject.Find("PhotoCam").GetComponent<RawImage>();
        finalImage = GameObject.Find("FinalImage").GetComponent<RawImage>();
        sis = GameObject.Find("PhotoCam").GetComponent<ScanImageScript>();
        // Moves from device 0 to device 1 when there are two cameras (1 % 2 = 1), or stays at 0
        // with one camera. At least one device is needed, because the count is the modulo divisor.
        currentDvc = (currentDvc + 1) % (dvcs.Length);
    }

    public void TakeMyPhoto()
    {
        // clicked stays true after the capture until PanelMover.SetFlagPhotoFalse clears it, so
        // each photo transition allows only one capture.
        if (!clicked)
        {
            clicked = true;
            StartCoroutine(TakePhotoCo());
        }
    }

    public void CreateWebCamTexture ()
    {
        StartCoroutine(StartP());
    } 

    IEnumerator StartP()
    {
        // Waits for the permission dialog. Without WebCam authorization no texture is created.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            AndroidJavaClass unity3D = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unity3D.GetStatic<AndroidJavaObject>("currentActivity");
            string strPermission = "android.permission.CAMERA";
            // Any other result leaves the feed off.
            int res = activity.Call<int>("checkCallingOrSelfPermission", strPermission);
            if (res == 0)
            { // 'PackageManager.PERMISSION_GRANTED' = 0
                CreateWebCamTextureM();
            }
        }
    }

    public IEnumerator TakePhotoCo()
    {
        // Waiting for the end of the frame lets rendering finish before the pixels are read.
        yield return new WaitForEndOfFrame();

        if (webCamTexture != null)
        {
            Color[] clrs = webCamTexture.GetPixels();
            int w = webCamTexture.width;
            int h = webCamTexture.height;

            // The pixels are already copied into clrs, so the feed can be stopped and destroyed
            // here. A new feed needs CreateWebCamTexture again.
            StopWebCamTexture();

            // Width and height are swapped because the loop below transposes the frame into
            // portrait.
            Texture2D photo = new Texture2D(h, w);

            Color[] normalized = new Color[clrs.Length];
            int deltaK = 0;
            // For the rear camera, deltaK = w-1 reverses the column order, so the transpose
            // becomes a rotation. The front camera keeps deltaK = 0 and gets a plain transpose.
            if (!dvcs[currentDvc].isFrontFacing)
            {
                deltaK = w - 1;
            }
            for (int i = 0; i < h; i++)
            {
                for (int k = 0; k < w; k++)
                {
                    // Source pixel (column k, row i) goes to row |deltaK-k|, column i of the
                    // h-wide photo. Example with w=4, h=3 on the rear camera: k=0, i=2 lands at
                    // (3-0)*3+2 = 11, the last slot.
                    normalized[Mathf.Abs(deltaK - k) * h + i] = clrs[k + i * w];
                }
            }

            photo.SetPixels(normalized);
            photo.Apply();
            byte[] bytes = photo.EncodeToPNG();
            Destroy(photo);
            string filename = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString();
            filename = "Photo" + filename + ".png";

            PlayerPrefs.SetString("Image", Path.Combine(yourPath, filename));
            PlayerPrefs.Save();

            File.WriteAllBytes(Path.Combine(yourPath, filename), bytes);

            // LoadImage resizes the texture to the PNG's own h-by-w size, so the w,h given here
            // are only a starting size.
            Texture2D photoTex = new Texture2D(w, h);

            photoTex.LoadImage(bytes);

            photoCam.texture = photoTex;

            finalImage.texture = photoTex;
            sis.ScanImage();
        }
    }

    void OnDestroy()
    {
        Debug.Log("Destroying wct");
        // Once destroyed, webCamTexture compares equal to null under Unity's overloaded ==. A
        // later capture or stop therefore skips its work until a new feed is created.
        if (webCamTexture != null)
            webCamTexture.Stop();
        if (webCamTexture != null)
            Destroy(webCamTexture);
    }

    public void ChangeDevice()
    {
        if (!isChanging)
        {
            isChanging = true;
            StartCoroutine(ChangeDeviceCo());
        }
    }

    public IEnumerator ChangeDeviceCo()
    {
        yield return new WaitForEndOfFrame();
        // Cycles through the cameras, for example 1, 0, 1 with two devices. The old feed is only
        // stopped, not destroyed, before the reference is replaced.
        currentDvc = (currentDvc + 1) % (dvcs.Length);
        if (webCamTexture != null)
            webCamTexture.Stop();
        CreateWebCamTexture();
        // isChanging clears as soon as StartP is started, before the new feed exists, so another
        // switch can begin while permission is still pending.
        isChanging = false;
    }

    public void StopWebCamTexture ()
    {
        if (webCamTexture != null)
            webCamTexture.Stop();
        if (webCamTexture != null)
            Destroy(webCamTexture);
    }

    /// <summary>
    /// Pausing tears the feed down completely, so the preview stays dark after resume until
    /// CreateWebCamTexture runs again.
    /// </summary>
    private void OnApplicationPause (bool pause)
    {
        if (webCamTexture != null)
            webCamTexture.Stop();
        if (webCamTexture != null)
            Destroy(webCamTexture);
    }

    public void CreateWebCamTextureM()
    {
        if (dvcs[currentDvc].isFrontFacing)
        {
            // The negative-width uvRect flips the front camera preview horizontally.
            img.uvRect = new Rect(1, 0, -1, 1);
        } else
        {
            img.uvRect = new Rect(0, 0, 1, 1);
        }
        // Asks for a resolution equal to the RectTransform's sizeDelta at 10 fps. The device may
        // deliver a different size.
        webCamTexture = new WebCamTexture(dvcs[currentDvc].name, (int)(rt.sizeDelta.x), (int)rt.sizeDelta.y, 10);
        img.texture = webCamTexture;
        img.material.mainTexture = webCamTexture;
        webCamTexture.Play();
    }
}
