/*
 * Plays a comic-style sequence by moving the camera from one waypoint object ("wp0", "wp1", ...)
 * to the next on each click or tap. Start picks the page textures by PlayerData.language and shows
 * only the first page. Update fades each page object toward visible or hidden every frame, and
 * goToStep switches the visible page when the step number matches an entry of pagesBreak. When no
 * next waypoint exists, or on Escape, the "intro" scene loads level 1 through levelManager and the
 * "outro" scene loads "credits".
 */
using UnityEngine;
using System.Collections;

public class bdViewerCam : MonoBehaviour
{
    public Texture2D[] pagesEN;
    public Texture2D[] pagesFR;
    public Texture2D[] pagesIT;
    public Texture2D[] pagesES;
    public Texture2D[] pagesDE;
    public Texture2D next;

    public int[] pagesBreak;
    private int[] pagesShown;
    /// <summary>
    /// Starts at -1 so that the first goToStep call, made in Start, moves to "wp0".
    /// </summary>
    private int currentStep = -1;
    private int currentPage = 0;
    private levelManager lvlMng;

	// Use this for initialization
	void Start () {
        lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent<levelManager>();
        goToStep(currentStep);

        // Page 0 starts marked visible and all others hidden; Update then fades each page toward
        // that state.
        pagesShown = new int[pagesBreak.Length];
        for (int i = 0; i < pagesBreak.Length; i++)
        {
            if (i==0)
                pagesShown[i] = 1;
            else
                pagesShown[i] = 0;
        }
        // A code outside 0 to 4 selects no set, leaving whatever textures the page objects already
        // have.
        switch(PlayerData.language)
        {
            case 0: //en
                    selectPages(pagesEN);
                    break;
            case 1: //fr
                    selectPages(pagesFR);
                    break;
            case 2: // de
                    selectPages(pagesDE);
                    break;
            case 3: //it
                    selectPages(pagesIT);
                    break;
            case 4: //es
                    selectPages(pagesES);
                    break;
        }
	}
    /// <summary>
    /// page1 and page2 must exist and the array needs at least two textures; page3 and page4 are
    /// optional, but if present they need a third or fourth texture.
    /// </summary>
    private void selectPages(Texture2D[] pages)
    {
        GameObject page1 = GameObject.Find("page1");
        page1.renderer.material.mainTexture = pages[0];
        GameObject page2 = GameObject.Find("page2");
        page2.renderer.material.mainTexture = pages[1];
        GameObject page3 = GameObject.Find("page3");
        if (page3!=null)
            page3.renderer.material.mainTexture = pages[2];
        GameObject page4 = GameObject.Find("page4");
        if (page4!=null)
            page4.renderer.material.mainTexture = pages[3];
        
    }
	// Update is called once per frame
	void Update () {
        // Each frame moves every page's alpha by 0.005, so a full fade takes 200 frames, about 3.3
        // s at 60 fps.
        for (int i = 0; i < pagesBreak.Length; i++)
        {
            if (pagesShown[i] == 0)
                fadePage(i, 0);
            else
                fadePage(i, 1);
        }
        // Escape ends the sequence the same way as running past the last waypoint.
        if (Input.GetKey(KeyCode.Escape))
        {
            if (Application.loadedLevelName == "intro")
                lvlMng.loadLevel(1, 1);
            if (Application.loadedLevelName == "outro")
                Application.LoadLevel("credits");
        }
	}

    void OnGUI()
    {
        // A full-screen button with an empty GUIStyle is invisible, so a click anywhere advances
        // one step.
        if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, new GUIStyle ()))
        {
            goToStep(currentStep+1);
        }
        // The "next" icon is a square 15% of the screen height, placed in the bottom-right corner.
        GUI.DrawTexture(new Rect(Screen.width - Screen.height*0.15f, Screen.height* 0.85f, Screen.height * 0.15f, Screen.height * 0.15f), next);
    }

    private void goToStep(int step)
    {
        // The target comes from incrementing currentStep; the step argument is not read.
        currentStep++;
        GameObject waypoint = GameObject.Find("wp" + currentStep);
        if (waypoint!=null)
        {
            Hashtable ht = new Hashtable();
            ht.Add("time", 2);
            ht.Add("easetype", iTween.EaseType.easeOutSine);
            ht.Add("position", waypoint.transform.position);
            iTween.MoveTo(gameObject, ht);
        }
        else
        {
            if (Application.loadedLevelName == "intro")
                lvlMng.loadLevel(1, 1);
            if (Application.loadedLevelName == "outro")
                Application.LoadLevel("credits");
            return;
        }
        foreach (int breakpoint in pagesBreak)
        {
            if (currentStep == breakpoint)
            {
                // Needs pagesShown to have an entry at currentPage+1, so the number of breakpoint
                // hits must stay below pagesBreak.Length.
                pagesShown[currentPage] = 0;
                pagesShown[currentPage+1] = 1;
                currentPage++;
            }
        }
    }

    /// <summary>
    /// The page index is 0-based while the object names start at 1, so page 0 is "page1"; a missing
    /// object is skipped.
    /// </summary>
    private void fadePage(int page, int alpha)
    {
        GameObject p = GameObject.Find("page" + (page+1));
        if (p != null)
        {
            Color c = p.renderer.material.color;
            if (alpha == 0 && c.a > 0)
                c.a -= 0.005f;
            if (alpha == 1 && c.a < 1)
                c.a += 0.005f;
            p.renderer.material.color = c;
        }
    }
}
