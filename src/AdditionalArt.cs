/*
 * Picks one of three decorative scene variations when the scene starts and reports which one was
 * picked. Awake caches seven transforms by name. Start calls SetRandomFuns, which switches the
 * chosen set on and the rest off. CatFade later animates the cat set's material alpha, but only
 * when the cat variation was chosen.
 */
using UnityEngine;
using System.Collections;

public class AdditionalArt : MonoBehaviour {
	private int randomArt;
    /// <summary>
    /// Slots 0–3 and 6 are looked up anywhere in the scene, and slots 4 and 5 are children of this
    /// object. Awake throws if any scene-wide name is missing, because it reads .transform on the
    /// result.
    /// </summary>
    private Transform[] funObjects = new Transform[7];

    #region properties
    public int RandomArtNumber {
        get {
            return randomArt;
        }
    }
    #endregion

    void Awake() {
        if(funObjects[0] == null) {
            funObjects[0] = GameObject.Find("cat_01").transform;
        }

        if(funObjects[1] == null) {
            funObjects[1] = GameObject.Find("cat_02").transform;
        }

        if(funObjects[2] == null) {
            funObjects[2] = GameObject.Find("cat_03").transform;
        }

        if(funObjects[3] == null) {
            funObjects[3] = GameObject.Find("cat_04").transform;
        }

        if(funObjects[4] == null) {
            funObjects[4] = transform.Find("fx_aurora");
        }

        if(funObjects[5] == null) {
            funObjects[5] = transform.Find("fx_Meteor");
        }

        if(funObjects[6] == null) {
            funObjects[6] = GameObject.Find("owl_ani").transform;
        }
    }

    void Start () {
	    SetRandomFuns();
        // Sets _AmbientMultiply to 1 for every shader that reads this global property.
        Shader.SetGlobalFloat("_AmbientMultiply", 1f);
	}

    public Transform GetFunObject(int index) {
        return funObjects[index];
    }

	/// <summary>
	/// randomArt is 1, 2 or 3 because Random.Range's int maximum is exclusive. Each slot is
	/// switched off before it is tested. A value of 1 turns on slots 0–3 together, and the ++i
	/// carries the loop past them. A value of 2 or 3 matches i - 2 at slot 4 or 5; for example, 2
	/// lights slot 4.
	/// </summary>
	public void SetRandomFuns() {
		randomArt = Random.Range(1, 4); // 1~3

        for(int i=0; i<=6; i++) {
            funObjects[i].gameObject.SetActive(false);
            if(randomArt == 1 && i == 0) {			// cat
                funObjects[i].gameObject.SetActive(true);
                funObjects[++i].gameObject.SetActive(true);
                funObjects[++i].gameObject.SetActive(true);
                funObjects[++i].gameObject.SetActive(true);
                continue;
            }

            if(i - 2 == randomArt) {
                funObjects[i].gameObject.SetActive(true);
            }
        }
	}

    public void CatFade(int themeNum, bool onoff) {
        if(randomArt == 1) {
            StartCoroutine(IEnumCatFade(themeNum, onoff));
        }
    }

    /// <summary>
    /// Alpha moves in steps of 0.2 per frame. It falls from 1 when onoff is true and rises from 0
    /// otherwise, and each step is written to every child renderer's material. The rgb comes from
    /// the first renderer.
    /// </summary>
    IEnumerator IEnumCatFade(int themeNum, bool onoff) {
        float fadeVal = 0.2f;
        float fadeProgress = 0f;	
        Renderer[] cats = funObjects[themeNum - 1].GetComponentsInChildren<Renderer>();
        Color color = cats[0].material.GetColor("_Color");

        while(fadeProgress < 1f) {
            if(onoff) {
                color.a = 1f - fadeProgress;
            }
            else {
                color.a = fadeProgress;
            }


            foreach(Renderer rend in cats) {
                rend.material.SetColor("_Color", color);
            }
            fadeProgress += fadeVal;

            yield return 0;
        }
        yield return 0;
    }
}
