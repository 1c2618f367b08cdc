/*
 * Slides a wide screen strip left by one screen width per step with DOTween tweens, or jumps it to
 * fixed positions for the start and results screens. A shared isMoving flag drops any request made
 * while another move is running. The first step also starts the camera. The photo step clears
 * CameraLoader2's clicked flag when it finishes, so another photo can be taken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PanelMover : MonoBehaviour
{
    float screenWidth;
    private RectTransform rt;
    private bool isMoving = false;
    public CameraLoader2 cl2;
    void Start()
    {
        rt = GetComponent<RectTransform>();
        // Steps use a fixed 1080 units, not the measured screen width.
        screenWidth = 1080;
        DOTween.Init();
    }

    public void MoveScreenS1()
    {
        if (!isMoving)
        {
            isMoving = true;
            cl2.CreateWebCamTexture();
            // Each tween starts from the current position, so moves add up: from x=0, two steps
            // reach -2160.
            rt.DOAnchorPosX(rt.anchoredPosition.x - screenWidth, 0.7f).OnComplete(SetFlagFalseS1);
        }
    }

    private void SetFlagFalseS1()
    {
        isMoving = false;
    }

    public void MoveScreenS3()
    {
        if (!isMoving)
        {
            isMoving = true;
            rt.DOAnchorPosX(rt.anchoredPosition.x - screenWidth, 0.7f).OnComplete(SetFlagFalseS3);
        }
    }

    private void SetFlagFalseS3()
    {
        isMoving = false;
    }

    public void MoveScreenS4()
    {
        if (!isMoving)
        {
            isMoving = true;
            rt.DOAnchorPosX(rt.anchoredPosition.x - screenWidth, 0.7f).OnComplete(SetFlagFalseS4);
        }
    }

    private void SetFlagFalseS4()
    {
        isMoving = false;
    }

    public void MoveScreenPhoto ()
    {
        if (!isMoving)
        {
            isMoving = true;
            StartCoroutine("MoveScreenPhotoCo");
        }
    }

    IEnumerator MoveScreenPhotoCo ()
    {
        // The slide begins 0.6 s after the press, and isMoving stays true for the whole delay and
        // tween.
        yield return new WaitForSeconds(0.6f);
        rt.DOAnchorPosX(rt.anchoredPosition.x - screenWidth, 0.7f).OnComplete(SetFlagPhotoFalse);
    }

    private void SetFlagPhotoFalse()
    {
        isMoving = false;
        // Clearing clicked here lets TakeMyPhoto run again.
        cl2.clicked = false;
    }

    public void MoveScreenStart()
    {
        if (!isMoving)
        {
            isMoving = true;
            StartCoroutine("MoveScreenStartCo");
        }
    }

    IEnumerator MoveScreenStartCo()
    {
        yield return new WaitForSeconds(0f);
        // Jumps straight to x = -1620 (1.5 × 1080) without a tween. The zero-second wait still
        // defers this by at least a frame.
        rt.anchoredPosition = new Vector2(-screenWidth * 1.5f, 0f);
        isMoving = false;
    }

    public void MoveScreenResults()
    {
        if (!isMoving)
        {
            isMoving = true;
            StartCoroutine("MoveScreenResultsCo");
        }
    }

    IEnumerator MoveScreenResultsCo()
    {
        yield return new WaitForSeconds(0.6f);
        // Jumps to x = -540 (0.5 × 1080) after 0.6 s, with no tween.
        rt.anchoredPosition = new Vector2(-screenWidth * 0.5f, 0f);
        isMoving = false;
    }
}
