using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class ScanImageScript : MonoBehaviour
{
    Image img;
    public RectTransform rt;

    bool started;

    Tweener t;

    public Text randomText, percentageText;

    public string[] randAr = new string[11];
    int j;
    float percent;
    float dTime = 0;

    // Use this for initialization
    void Start()
    {
        dTime = 0;
        randAr = new string[11];
        j = 0;
        percent = 0;
    }


    public void ScanImage()
    {
        percentageText.text = "0%";
        randomText.text = randAr[0];


        StartCoroutine("ScanImageCo");
    }

    IEnumerator ScanImageCo()
    {
        yield return new WaitForSeconds(1.2f);

        // Ten yoyo loops of 2.5 s each take 25 s. OnStepComplete fires once per loop, so randAr is
        // read at indices 1 to 10.
        t = rt.DOAnchorPosY(-1050, 2.5f).SetLoops(10, LoopType.Yoyo).OnStepComplete(MyCallBack).OnComplete(CompletedScan);
        started = true;
    }


    void CompletedScan()
    {
        GameObject.Find("MainPanel").GetComponent<PanelMover>().MoveScreenS3();
        started = false;
        // This reset lets a later ScanImage call start again from index 0.
        j = 0;

        percent = 0;
    }

    void MyCallBack()
    {
        // j is the index shown now, starting at randAr[0], so each pass shows the next text.
        randomText.text = randAr[j += 1];
    }

    // Update is called once per frame
    void Update()
    {
        if (started)
        {
            if (Time.timeSinceLevelLoad - dTime >= 0.25f)
            {

                // 1.1 per 0.25 s reaches 100 after about 91 ticks (22.75 s), before the 25 s sweep
                // ends, so the clamp below holds it.
                percent += 1.1f;
                if (percent >= 100)
                {
                    percent = 100;
                }
                percentageText.text = ((int)percent).ToString() + "%";
                dTime = Time.timeSinceLevelLoad;
            }


           
        }
    }
}
