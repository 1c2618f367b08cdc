/*
 * Fills the results grid. On a button press it hides the info panel, copies each model's
 * isUnlocked flag from InfoParser into a bool array, and passes that array to
 * LoadingResourcesImages to reveal the unlocked sprites.
 */
using UnityEngine;

public class GenerateResults : MonoBehaviour
{
    public GameObject infoPanel;
    public GameObject ipars;
    ModelsAndDesc.ArrayEntry[] myModels;
    bool[] unlockedElemets;
    LoadingResourcesImages lri;

    // Use this for initialization
    void Start ()
    {
        myModels = ipars.GetComponent<InfoParser>().myModelsAndDesc;
        // Sized once from the model count. GenerateImages reads one flag per sprite, so there must
        // be at least as many models as sprites.
        unlockedElemets = new bool[myModels.Length];
        lri = GameObject.Find("PanelRes").GetComponent<LoadingResourcesImages>();
	}
    public void OnResultsButtonClick()
    {
        infoPanel.SetActive(false);
        for (int i = 0;i < myModels.Length;i++)
        {
            if (myModels[i].isUnlocked)
            {
                unlockedElemets[i] = true;
            } else
            {
                unlockedElemets[i] = false;
            }
        }
        lri.GenerateImages(unlockedElemets);
    }
}
