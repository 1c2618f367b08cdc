/*
 * Scrolls the Image's material texture sideways every frame at 1.5 offset units per second, adding
 * each step to a running total.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarScroller : MonoBehaviour
{
    private Transform control;
    private float current_x_offset = 0;

    public void ScrollImage(float amount)
    {
        current_x_offset += amount;
        Vector2 offset = new Vector2(current_x_offset, 0);
        GetComponent<Image>().material.SetTextureOffset("_MainTex", offset);
    }

    void Update()
    {
        ScrollImage(1.5f * Time.deltaTime);
    }
}
