/*
 * Collects the renderers under the tree, both side pieces, the additional art and four cat objects
 * at Start. FadeArtObjects then starts one coroutine per group for a given theme. The shared
 * groups are always included, plus the one cat group matching themeLevel 1 to 4; other values add
 * no cat group. Start must run first, since the arrays are filled there.
 */
using System;
using UnityEngine;
using System.Collections;

public class FadeObjects : MonoBehaviour
{
    private Renderer[] Tree;
    private Renderer[] SideL;
    private Renderer[] SideR;
    private Renderer[] Cats1;
    private Renderer[] Cats2;
    private Renderer[] Cats3;
    private Renderer[] Cats4;
    private Renderer[] AdditionalArts;

    void Start()
    {
        Tree = GameObject.Find("Tree").GetComponentsInChildren<Renderer>();
        SideL = GameObject.Find("MainMenu_sideL").GetComponentsInChildren<Renderer>();
        SideR = GameObject.Find("MainMenu_sideR").GetComponentsInChildren<Renderer>();
        Cats1 = GameObject.Find("cat_01").GetComponentsInChildren<Renderer>();
        Cats2 = GameObject.Find("cat_02").GetComponentsInChildren<Renderer>();
        Cats3 = GameObject.Find("cat_03").GetComponentsInChildren<Renderer>();
        Cats4 = GameObject.Find("cat_04").GetComponentsInChildren<Renderer>();
        AdditionalArts = GameObject.Find("Additional_Art").GetComponentsInChildren<Renderer>();
    }

    public void FadeArtObjects(int themeLevel, float time, bool inout)
    {
        StartCoroutine(FadeAllObject(Tree, time, inout));
        StartCoroutine(FadeAllObject(SideL, time, inout));
        StartCoroutine(FadeAllObject(SideR, time, inout));
        StartCoroutine(FadeAllObject(AdditionalArts, time, inout));
        if (themeLevel == 1)
        {
            StartCoroutine(FadeAllObject(Cats1, time, inout));
        }
        else if (themeLevel == 2)
        {
            StartCoroutine(FadeAllObject(Cats2, time, inout));
        }
        else if (themeLevel == 3)
        {
            StartCoroutine(FadeAllObject(Cats3, time, inout));
        }
        else if (themeLevel == 4)
        {
            StartCoroutine(FadeAllObject(Cats4, time, inout));
        }
    }
    
    private IEnumerator FadeAllObject(Renderer[] renderers, float time, bool inout)
    {
        // The window is measured from the current wall-clock second. At second 55 with time 10,
        // endTime 65 passes 60, so both values shift to -5 and 5 and the length still equals time.
        float nowTime = DateTime.Now.Second;
        float endTime = DateTime.Now.Second + time;

        if (endTime > 60)
        {
            nowTime -= 60;
            endTime -= 60;
        }

        if (inout)
        {
            // The coroutine waits only when inout is true, adding frame time until time seconds
            // have passed.
            while (nowTime < endTime)
            {
                yield return 0;
                nowTime += Time.deltaTime;
            }
        }
        

        yield return 0;
    }
    
}
