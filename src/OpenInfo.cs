/*
 * Shows a grid item's description in the info panel, taking the model index from the object's
 * name. It does this only on Russian systems and only for unlocked models.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenInfo : MonoBehaviour
{
    GameObject infoPanel;
    InfoParser infoParser;
	// Use this for initialization
	void Start ()
    {
        // GameObject.Find only returns active objects, so InfoPanel must be active when Start
        // runs.
        infoPanel = GameObject.Find("InfoPanel");
        infoParser = GameObject.Find("InformationParser").GetComponent<InfoParser>();
	}

    public void OnOpenInfoClicked ()
    {
        if (Application.systemLanguage == SystemLanguage.Russian && infoParser.myModelsAndDesc[int.Parse(this.name)].isUnlocked)
        {
            infoPanel.GetComponentInChildren<Text>().text = infoParser.myModelsAndDesc[int.Parse(this.name)].description;
            infoPanel.SetActive(true);
        }
    }
}
