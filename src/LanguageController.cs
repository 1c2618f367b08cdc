/*
 * Picks Russian or English from the system language and loads the matching strings from the "lang"
 * resource through Lang. It writes them into named UI texts, GetResultScript's result string and
 * ScanImageScript's random texts. Every object it looks up by name must exist when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageController : MonoBehaviour
{
    public Lang LMan;
    string currentLang = "English";

    void Start ()
    {
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            currentLang = "Russian";
        }
        LMan = new Lang("lang", currentLang);

        GameObject.Find("StartButton").GetComponentInChildren<Text>().text = LMan.getString("start_button");
        GameObject.Find("ResultsButton").GetComponentInChildren<Text>().text = LMan.getString("results_button");
        GameObject.Find("OtherGamesButton").GetComponentInChildren<Text>().text = LMan.getString("other_games_button");
        GameObject.Find("GetResultButton").GetComponentInChildren<Text>().text = LMan.getString("get_result_button");
        GameObject.Find("ScanReadyText").GetComponentInChildren<Text>().text = LMan.getString("scan_ready_text");
        GameObject.Find("YourAgeText").GetComponentInChildren<Text>().text = LMan.getString("your_age_text");
        // GetResultScript's own Start also sets resultString, clearing it. Whichever Start runs
        // later decides the value.
        GameObject.Find("GetResultButton").GetComponent<GetResultScript>().resultString = LMan.getString("result_text_1");

        ScanImageScript sis = GameObject.Find("PhotoCam").GetComponent<ScanImageScript>();
        // The loop builds the keys random_text_00 to random_text_09, and random_text_10 is added
        // separately, so randAr needs at least 11 slots.
        for (int i = 0;i < 10;i++)
        {
            sis.randAr[i] = LMan.getString("random_text_0" + i.ToString());
        }

        sis.randAr[10] = LMan.getString("random_text_10");
    }
}
