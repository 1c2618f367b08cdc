/*
 * Builds a grid of 32 buttons from sprites named "0" to "31" in Resources. Each button shows
 * sprite 0 until GenerateImages swaps in the sprite of an unlocked index. GetImage returns a
 * sprite by index for the result screen. Each clone is named after its index, which OpenInfo
 * parses to find its model.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingResourcesImages : MonoBehaviour
{
    RectTransform rt;
    public GameObject sButton;
    GameObject[] clones;
    public GameObject panelParent;
    Object[] spriteArray;

	void Start ()
    {
        spriteArray = new Object[32];
        for (int i = 0; i < spriteArray.Length; i++)
        {
            spriteArray[i] = Resources.Load<Sprite>(i.ToString());
        }
        rt = GetComponent<RectTransform>();
        clones = new GameObject[spriteArray.Length];
        // ceil((32+1)/3)*250 gives 11*250 = 2750. The line after the loop overwrites it with
        // 32*300 = 9600, so only that value remains.
        rt.sizeDelta = new Vector2(0, Mathf.CeilToInt(((float)(spriteArray.Length + 1) / 3)) * 250);
        for (int i = 0;i < spriteArray.Length;i++)
        {
            clones[i] = Instantiate(sButton);
            clones[i].name = i.ToString();
            clones[i].transform.SetParent(panelParent.transform, false);
            // Every clone starts with sprite 0, whatever its index.
            clones[i].GetComponent<Image>().sprite = (Sprite)spriteArray[0];
        }
        this.GetComponent<RectTransform>().sizeDelta = new Vector2(0, (spriteArray.Length) * 300);
    }
    /// <summary>
    /// Sprites are only set here, never reset. isUnlocked needs at least spriteArray.Length flags.
    /// </summary>
    public void GenerateImages (bool[] isUnlocked)
    {
        for (int i = 0;i < spriteArray.Length;i++)
        {
            if (isUnlocked[i])
            {
                clones[i].GetComponent<Image>().sprite = (Sprite)spriteArray[i];
            }
        }
    }
    public Sprite GetImage (int num)
    {
        return (Sprite)spriteArray[num];
    }
}
