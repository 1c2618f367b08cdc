/*
 * Picks a result when Get Result is pressed. It shows an interstitial if one is loaded, unlocks
 * one random locked model and saves the list. It then shows that model's name (on Russian systems
 * only) and its sprite in FinalImage2. Once every model is unlocked, it picks any model at random
 * without saving.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GetResultScript : MonoBehaviour
{
    public string resultString = string.Empty;
    public Text resultText;
    ModelsAndDesc.ArrayEntry[] infoModels;
    RawImage finalImage2;
    LoadingResourcesImages lri;
    InfoParser infoParser;

    // Use this for initialization
    void Start()
    {
        resultString = string.Empty;
        infoParser = GameObject.Find("InformationParser").GetComponent<InfoParser>();
        infoModels = infoParser.myModelsAndDesc;
        finalImage2 = GameObject.Find("FinalImage2").GetComponent<RawImage>();
        lri = GameObject.Find("PanelRes").GetComponent<LoadingResourcesImages>();
    }

    public void OnGetResultPressed ()
    {
        // Ad failures are caught and logged so the result still appears. This includes the case
        // where no ad object has started and Instance is null.
        try
        {
            if (AdvertismentScript.Instance.isInterstitialLoaded())
            {
                Debug.Log("DebugIntLoaded");
                AdvertismentScript.Instance.ShowInterstitial();
                Debug.Log("DebugIntLoadedS");
            }
        } catch (Exception ex)
        {
            Debug.Log(ex.StackTrace);
        }
        // uls first counts the locked models, then is reused below as a running count of locked
        // models seen.
        int uls = 0;
        for (int i = 0;i < infoModels.Length;i++)
        {
            if (!infoModels[i].isUnlocked)
            {
                uls++;
            }
        }

        int randNum = 0;

        if (uls > 0)
        {
            // The int Range excludes its upper bound, so randNum is the 0-based rank of the locked
            // model to unlock. Example: locked indexes 2 and 5 with randNum=1. uls reaches 1 at
            // index 2 (no match), then 2 at index 5 (match), so index 5 is unlocked and randNum
            // becomes 5.
            randNum = UnityEngine.Random.Range(0, uls);
            uls = 0;
            for (int i = 0; i < infoModels.Length; i++)
            {
                if (!infoModels[i].isUnlocked)
                    uls++;
                // uls only changes at a locked entry and the loop breaks on the first match, so
                // the matched index is always the locked entry that raised uls.
                if (randNum == uls - 1)
                {
                    infoModels[i].isUnlocked = true;
                    randNum = i;
                    break;
                }
            }
            // Saves the changed flags to PlayerPrefs through InfoParser.
            infoParser.RewriteJson();
        } else
        {
            randNum = UnityEngine.Random.Range(0, infoModels.Length);
        }

        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            resultText.text = infoModels[randNum].model;
        }
        else
        {
            resultText.text = string.Empty;
        }
        // The same index selects the sprite, so model i is paired with sprite i.
        finalImage2.texture = lri.GetImage(randNum).texture;
    }
}
