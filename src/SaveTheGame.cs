/*
 * Saves the game in stages and keeps the lists of names that a save writes out. SaveGame starts a
 * coroutine that shows a saving animation, blocks pausing, and runs five steps in a fixed order:
 * player, general progress, pending posts, likes and comment status. Before each step it sets the
 * shared static SaveLoadObjs.saving flag, then waits frame by frame until the flag is false again
 * before moving on. The other methods record scene objects by GameObject name in the SaveLoadObjs
 * lists, skipping names already present, or remove them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SaveTheGame : MonoBehaviour
{
    /// <summary>
    /// This is set in Awake with no check, so saveGame refers to the last SaveTheGame to wake.
    /// </summary>
    public static SaveTheGame saveGame;
    public SaveLoadObjs slo;
    public LoadingAnim savingAnim;
    /// <summary>
    /// This is the component's own flag for the whole sequence, separate from the static
    /// SaveLoadObjs.saving used for each step.
    /// </summary>
    public bool saving;

    void Awake()
    {
        saveGame = this;

        slo = GetComponent<SaveLoadObjs>();
    }


    public void SaveGame()
    {
        saving = true;
        StartCoroutine(SaveIE());
    }

    IEnumerator SaveIE()
    {
        savingAnim.FadeIn(0.2f);
        GameController.gameCtrl.noPause = true;

        // Save player
        SaveLoadObjs.saving = true;
        // Each wait loop ends only once SaveLoadObjs.saving is false again; if a step never clears
        // it, the sequence stays there and noPause stays true.
        SaveSystem.SavePlayer(slo.player, slo.lookX, slo.lookY);
        while (SaveLoadObjs.saving)
        {
            yield return null;
        }
        // Save general
        SaveLoadObjs.saving = true;
        SaveSystem.SaveGeneral(GameController.gameCtrl.gameObject.transform.GetComponent<PlotSteps>(), slo);
        while (SaveLoadObjs.saving)
        {
            yield return null;
        }
        // Save posts
        SaveLoadObjs.saving = true;
        // SavePost clears the flag itself before returning, so this wait ends at once.
        SavePost();
        while (SaveLoadObjs.saving)
        {
            yield return null;
        }

        // Save likes
        SaveLoadObjs.saving = true;
        SaveSystem.SaveLikes(slo);
        while (SaveLoadObjs.saving)
        {
            yield return null;
        }
        // save comments
        SaveLoadObjs.saving = true;
        SaveSystem.SaveCommentStatus(slo);
        while (SaveLoadObjs.saving)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1);
        savingAnim.FadeOut(0.2f);
        yield return new WaitForSeconds(0.5f);
        GameController.gameCtrl.noPause = false;

        saving = false;
        Debug.Log("saving--- DONE");
        yield return null;
    }
    public void SavePost()
    {
        // Numbering continues from the posts already saved. With totalPosts 10 and 3 pending,
        // postNumber starts at 7 and the posts are saved as 8, 9 and 10, so totalPosts is expected
        // to include the pending ones already.
        int postNumber = SaveLoadObjs.totalPosts - slo.postedPosts.Count;
        if(slo.postedPosts.Count > 0)
        {
            for(int i = 0; i < slo.postedPosts.Count; i++)
            {
                postNumber++;
                string saveNewPostNumber = postNumber.ToString();
                Debug.Log(slo.postedPosts[i].place);
                SaveSystem.SavePost(slo.postedPosts[i].place, slo.postedPosts[i].mood, saveNewPostNumber, slo.postedPosts[i].texture, slo.postedPosts[i].imgStatus);
            }
        }
        // The pending list is emptied after writing, and also when it was already empty.
        slo.postedPosts.Clear();
        SaveLoadObjs.saving = false;
    }
    public void PutInCommentList(string RULE, GameObject GO)
    {
        // WAIT is checked first and returns, so a rule containing both words goes only to the
        // not-commented list, and a rule containing neither adds nothing.
        if (RULE.Contains("WAIT"))
        {
            AddToNotComCommList(GO);
            return;
        }
        if (RULE.Contains("NOW"))
        {
            AddToUnseenCommList(GO);
        }
    }
    public void AddToUnseenPostList(GameObject GO)
    {
        bool already = false;
        for (int i = 0; i < slo.postWithUnseenComms.Count; i++)
        {
            if (GO.name == slo.postWithUnseenComms[i])
            {
                already = true;
            }
        }

        if (!already)
        {
            // Unlike the other lists, new names go to the front, so the most recently added post
            // comes first.
            slo.postWithUnseenComms.Insert(0, GO.name);
        }
    }
    public void RemoveFromUnseenPostList(GameObject GO)
    {
        for (int i = 0; i < slo.postWithUnseenComms.Count; i++)
        {
            if (GO.name == slo.postWithUnseenComms[i])
            {
                slo.postWithUnseenComms.Remove(slo.postWithUnseenComms[i]);
            }
        }
    }
    public void AddToNotComCommList(GameObject GO)
    {
        // Entries are names, so two objects with the same name count as one entry.
        bool already = false;
        for (int i = 0; i < slo.notComComm.Count; i++)
        {
            if (GO.name == slo.notComComm[i])
            {
                already = true;
            }
        }

        if (!already)
        {
            slo.notComComm.Add(GO.name);
        }
    }
    public void AddToUnseenCommList(GameObject GO)
    {
        bool already = false;
        for (int i = 0; i < slo.unseenComm.Count; i++)
        {
            if (GO.name == slo.unseenComm[i])
            {
                already = true;
            }
        }

        if (!already)
        {
            slo.unseenComm.Add(GO.name);
        }
    }
    public void AddToNotSentAnswList(GameObject GO)
    {
        bool already = false;
        for (int i = 0; i < slo.notSentAnswers.Count; i++)
        {
            if (GO.name == slo.notSentAnswers[i])
            {
                already = true;
            }
        }

        if (!already)
        {
            slo.notSentAnswers.Add(GO.name);
        }
    }
    public void RemoveFromUnseenList(GameObject GO)
    {
        for (int i = 0; i < slo.unseenComm.Count; i++)
        {
            if (GO.name == slo.unseenComm[i])
            {
                slo.unseenComm.Remove(slo.unseenComm[i]);
            }
        }
    }
    public void RemoveFromNotComCommList(GameObject GO)
    {
        for (int i = 0; i < slo.notComComm.Count; i++)
        {
            if (GO.name == slo.notComComm[i])
            {
                slo.notComComm.Remove(slo.notComComm[i]);
            }
        }
    }
    public void RemoveFromNotSentAnswList(GameObject GO)
    {
        for (int i = 0; i < slo.notSentAnswers.Count; i++)
        {
            if (GO.name == slo.notSentAnswers[i])
            {
                slo.notSentAnswers.Remove(slo.notSentAnswers[i]);
            }
        }
    }
    public void AddToPostedPostsList(GameObject GO, int MOOD, Texture2D image, int IMGstatus)
    {
        // Set and put back in the same frame, so no coroutine sees it change, nor a running save end.
        bool wasSaving = saving;
        saving = true;
        bool notIn = true;
        for (int i = 0; i < slo.postedPosts.Count; i++)
        {
            // A post already pending under the same name is not added a second time.
            if (slo.postedPosts[i].goName == GO.name)
            {
                notIn = false;
                break;
            }
        }

        if (notIn)
        {
            // find placement
            GameObject placeObj = GO;
            // The path is built upwards from the object to its root, each level prefixed with a
            // slash: an object C under B under root A gives "/A/B/C".
            string placeInHierarchy = "/" + placeObj.name;
            while(placeObj.transform.parent != null)
            {
                placeObj = placeObj.transform.parent.gameObject;
                placeInHierarchy = "/" + placeObj.name + placeInHierarchy;
            }
            // add post to be saved
            SaveLoadObjs.UnsavedPostInfo addedPostInfo = new SaveLoadObjs.UnsavedPostInfo();
            addedPostInfo.goName = GO.name;
            addedPostInfo.place = placeInHierarchy;
            addedPostInfo.mood = MOOD;
            addedPostInfo.imgStatus = IMGstatus;
            // With a null image, texture is left unset in the new UnsavedPostInfo.
            if (image != null)
            {
                addedPostInfo.texture = image;
            }
            slo.postedPosts.Add(addedPostInfo);
        }
        saving = wasSaving;
    }
    public void AddPlayerLikeList(GameObject GO)
    {
        bool already = false;
        for (int i = 0; i < slo.playerLikes.Count; i++)
        {
            if (GO.name == slo.playerLikes[i])
            {
                already = true;
            }
        }

        if (!already)
        {
            slo.playerLikes.Add(GO.name);
        }
    }
    public void RemovePlayerLikeList(GameObject GO)
    {
        for (int i = 0; i < slo.playerLikes.Count; i++)
        {
            if (GO.name == slo.playerLikes[i])
            {
                slo.playerLikes.Remove(slo.playerLikes[i]);
            }
        }
    }
    /// <summary>
    /// Unlocked and opened doors are tracked in separate lists, each under the same name-based,
    /// no-duplicate rule.
    /// </summary>
    public void AddToUnlockedDoorList(GameObject GO)
    {
        bool alreaduUnlocked = false;
        for (int i = 0; i < slo.doorsUnlocked.Count; i++)
        {
            if (GO.name == slo.doorsUnlocked[i])
            {
                alreaduUnlocked = true;
            }
        }

        if (!alreaduUnlocked)
        {
            slo.doorsUnlocked.Add(GO.name);
        }
    }
    public void AddToOpenedDoorList(GameObject GO)
    {
        bool alreaduOpen = false;
        for (int i = 0; i < slo.doorOpen.Count; i++)
        {
            if (GO.name == slo.doorOpen[i])
            {
                alreaduOpen = true;
            }
        }

        if (!alreaduOpen)
        {
            slo.doorOpen.Add(GO.name);
        }
    }
}
