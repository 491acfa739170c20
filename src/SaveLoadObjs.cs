using System.Collections.Generic;
using UnityEngine;

public class SaveLoadObjs : MonoBehaviour
{
    #region All the Variables

    #region Scripts
    [Header("Scripts")]
    public Player player;
    public LookX lookX;
    public LookY lookY;
    #endregion
    #region DayTime
    public static int time;
    public static int location;
    #endregion

    #region Save Load Triggers
    [Header("Load and Save moment specific")]
    public static bool saving = false;
    public static bool loading = false;
    public static bool allPostsLoaded = false;
    #endregion

    #region Filenames
    [Header("Filenames")]
    public static string savesFolder = "/saves/";
    public static string playerFile = "player.fun";
    public static string generalFile = "general.fun";
    public static string commentFile = "unseenComments.fun";
    public static string likesFile = "likes.fun";
    public static string postFile = "post_";
    public static string photosFolder = "/photos/";
    #endregion

    #region Saving data

    #region SpecialMoments Saving
    [Header("SpecialSaveMoments - General Data")]
    //this can be an object, but in case of the load there does not need to be an object existing
    //in level yet. so it is an bool. for the others there needs to be an object ALREADY loaded, 
    //like list dict etc.
    public bool NoteOnTable = false;
    public bool FaledToPostNix = false;
    #endregion

    #region Comment Data Saving
    [Header("Comment Data Saving")]
    public GameObject goCommentFeed;
    #endregion

    #region General Data Saving (not comments)
    [Header("General Data")]
    public List<string> doorOpen = new List<string>();
    public List<string> doorsUnlocked = new List<string>();
    public static int totalPosts = 0;
    //comment data
    public List<string> postWithUnseenComms = new List<string>();
    public List<string> unseenComm = new List<string>();
    public List<string> notComComm = new List<string>();
    public List<string> notSentAnswers = new List<string>();
    #endregion

    #region Post Data Saving
    [Header("PostList")]
    public List<UnsavedPostInfo> postedPosts = new List<UnsavedPostInfo>();
    public class UnsavedPostInfo
    {
        //if img isn't loaded but preset -> 0-undefined, 1-preset, 2-cameraPhoto.. this is saved
        public int imgStatus = 0; 
        public int mood = 0;
        public Texture2D texture;
        public string goName = "";
        public string place = "";
    }

    #endregion

    #region Likes_Load
    [Header("Likes - Only during Load Game")]
    //post/goname related, because there can never be more than x likes for a certain post, and the player can only have 
    //like once, same amount of lists is the best option
    public List<string> likeGO = new List<string>();
    public List<int> likesT = new List<int>();
    public List<int> likesN = new List<int>();
    public List<string> playerLikes = new List<string>();

    #endregion
    #endregion

    #endregion
}
