/*
 * Serializable snapshot classes for a save: each constructor copies game state from SaveLoadObjs,
 * PlotSteps and static fields into new arrays and plain values at the moment it runs. Later
 * changes to the live lists therefore do not reach the snapshot. CommentsData holds the
 * comment-tracking lists, GeneralData holds progress and world state, and LikesData holds the like
 * counts found in the comment feed.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CommentsData {
    public string[] postWithUnseenComm;
    public string[] notCome;
    public string[] unseen;
    public string[] notSentAnsw;

    /// <summary>
    /// Each list is copied element by element, keeping its order; an empty list gives a zero-length
    /// array rather than null.
    /// </summary>
    public CommentsData(SaveLoadObjs SLO) {
        postWithUnseenComm = new string[SLO.postWithUnseenComms.Count];
        for (int i = 0; i < postWithUnseenComm.Length; i++) {
            postWithUnseenComm[i] = SLO.postWithUnseenComms[i];
        }
        unseen = new string[SLO.unseenComm.Count];
        for (int i = 0; i < unseen.Length; i++) {
            unseen[i] = SLO.unseenComm[i];
        }
        notCome = new string[SLO.notComComm.Count];
        for (int i = 0; i < notCome.Length; i++) {
            notCome[i] = SLO.notComComm[i];
        }
        notSentAnsw = new string[SLO.notSentAnswers.Count];
        for (int i = 0; i < notSentAnsw.Length; i++) {
            notSentAnsw[i] = SLO.notSentAnswers[i];
        }
    }

}

[System.Serializable]
public class GeneralData {
    public int postedPosts;
    public string[] keysPicked;
    public string[] doorsUnlocked;
    public string[] doorsPulled;
    public int time;
    public int ground;
    public int loc;
    public bool noteTable;
    public bool noNix01;
    public bool radioOn;

    /// <summary>
    /// Static fields (totalPosts, time, location, Player.ground, Radio.on) are read here, so the
    /// snapshot reflects their values at construction time.
    /// </summary>
    public GeneralData(PlotSteps PS, SaveLoadObjs slo) {
        postedPosts = SaveLoadObjs.totalPosts;
        keysPicked = new string[PS.listKeysFound.Count];
        for (int i = 0; i < keysPicked.Length; i++) {
            keysPicked[i] = PS.listKeysFound[i];
        }
        doorsUnlocked = new string[slo.doorsUnlocked.Count];
        for (int i = 0; i < doorsUnlocked.Length; i++) {
            doorsUnlocked[i] = slo.doorsUnlocked[i];
        }
        doorsPulled = new string[slo.doorOpen.Count];
        for (int i = 0; i < doorsPulled.Length; i++) {
            doorsPulled[i] = slo.doorOpen[i];
        }
        time = SaveLoadObjs.time;
        ground = Player.ground;
        loc = SaveLoadObjs.location;
        noteTable = slo.NoteOnTable;
        noNix01 = slo.FaledToPostNix;
        radioOn = Radio.on;
    }

}

[System.Serializable]
public class LikesData {
    /// <summary>
    /// likeGoName, likesTotal and likesNow are parallel arrays: index i in each one describes the
    /// same like entry.
    /// </summary>
    public string[] likeGoName;
    public int[] likesTotal;
    public int[] likesNow;
    public string[] playerLikes;

    public LikesData(SaveLoadObjs slo) {
        List<string> likeGoNameTEMP = new List<string>() { };
        List<int> likesTotalTEMP = new List<int>() { };
        List<int> likesNowTEMP = new List<int>() { };

        // Every child of the comment feed must carry a LikeAmounts component. Entries are appended
        // child by child, so a child with 3 entries followed by a child with 2 fills indices 0-2
        // and then 3-4.
        for (int i = 0; i < slo.goCommentFeed.transform.childCount; i++) {
            GameObject child = slo.goCommentFeed.transform.GetChild(i).gameObject;
            LikeAmounts thisLikeAmounts = child.GetComponent<LikeAmounts>();
            for (int y = 0; y < thisLikeAmounts.likeInfos.Count; y++) {
                likeGoNameTEMP.Add(thisLikeAmounts.likeInfos[y].goName);
                likesTotalTEMP.Add(thisLikeAmounts.likeInfos[y].likesTotal);
                likesNowTEMP.Add(thisLikeAmounts.likeInfos[y].likesNow);
            }
        }
        // The total entry count is only known after the walk, so temporary lists collect the
        // entries first and are then copied into fixed-size arrays.
        likeGoName = new string[likeGoNameTEMP.Count];
        for (int i = 0; i < likeGoName.Length; i++) {
            likeGoName[i] = likeGoNameTEMP[i];
        }
        likesTotal = new int[likesTotalTEMP.Count];
        for (int i = 0; i < likesTotal.Length; i++) {
            likesTotal[i] = likesTotalTEMP[i];
        }
        likesNow = new int[likesNowTEMP.Count];
        for (int i = 0; i < likesNow.Length; i++) {
            likesNow[i] = likesNowTEMP[i];
        }
        // playerLikes is copied separately and its indices do not line up with the parallel arrays
        // above.
        playerLikes = new string[slo.playerLikes.Count];
        for (int i = 0; i < playerLikes.Length; i++) {
            playerLikes[i] = slo.playerLikes[i];
        }
    }
}
