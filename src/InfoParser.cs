/*
 * Loads the model list from the PlayerPrefs key "jsonDesc", seeding it from the "desc" text
 * resource on first run. RewriteJson writes the current array back to that key, so unlock flags
 * survive restarts.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoParser : MonoBehaviour
{
    string stringFromFileJSON;
    public ModelsAndDesc.ArrayEntry[] myModelsAndDesc;
    // Use this for initialization
    public void Start ()
    {
        if (!PlayerPrefs.HasKey("jsonDesc"))
        {
            stringFromFileJSON = ((TextAsset)Resources.Load("desc", typeof(TextAsset))).text;
            PlayerPrefs.SetString("jsonDesc", stringFromFileJSON);
        } else
        {
            stringFromFileJSON = PlayerPrefs.GetString("jsonDesc");
        }
        myModelsAndDesc = JsonUtility.FromJson<ModelsAndDesc>(stringFromFileJSON).modelsAndDesc;
    }

    public void RewriteJson()
    {
        string newJson = "{\"modelsAndDesc\":[";
        // Builds a modelsAndDesc wrapper by hand: every element but the last gets a trailing
        // comma, matching the shape Start parses. An empty array would fail at the last-index
        // lookup, so at least one entry is required.
        for (int i = 0; i < myModelsAndDesc.Length - 1; i++)
        {
            newJson += JsonUtility.ToJson(myModelsAndDesc[i]) + ",";
        }
        newJson += JsonUtility.ToJson(myModelsAndDesc[myModelsAndDesc.Length - 1]);
        newJson += "]}";
        PlayerPrefs.SetString("jsonDesc", newJson);
    }
}
