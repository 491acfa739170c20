/*
 * Holds plot progress as public flags that other scripts set, plus the list of key names found.
 * CheckKeyCount turns that list into AllKeysFound and a count shown for debugging.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlotSteps : MonoBehaviour
{
    [Header("Key Search")]
    public List<string> listKeysFound = new List<string>();
    [SerializeField] private int KeysFound; //for debug
    public bool AllKeysFound;
    
    [Header("Plot Objects and Bools")]
    public bool magpiePost01;
    public bool magpiePost02After01;
    public bool magpiePost02No01;
    public bool magpiePost02txt;
    public bool postedP01Note;
    public bool postedP01Announcement;
    public bool picOfDeer;
    public bool picOfSwan;
    public bool lookedNotOnTable;
    public bool postedNix01pic;
    public bool postedNix01txt;
    public bool faledToPostNix01;
    public bool messedGarden;
    public bool sawedTree;
    public bool gotBasementKey;
    public bool endScene;

    // Start is called before the first frame update
    void Start()
    {
        
        CheckKeyCount();
    }

    public void CheckKeyCount()
    {
        // This is set only when the list holds exactly six entries, duplicates included, and it is
        // never cleared here.
        if(listKeysFound.Count == 6)
        {
            AllKeysFound = true;
        }
        KeysFound = listKeysFound.Count;
    }


}
