/*
 * Restores a saved game from binary files under the persistent data path and rebuilds the scene to
 * match. LoadGame starts the LoadIE coroutine, which runs its steps in a fixed order. It freezes
 * the player, waits for the demo check, then applies player, general, comment, like and post data,
 * unfreezes the player and sets the static loaded flag. Each step clears the shared wait field
 * when it is done, and LoadIE polls that field so one step finishes before the next begins.
 * SaveSystem writes and reads each serializable payload, including PlayerData and PostData, with
 * BinaryFormatter: one file per category plus one numbered file per post.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Expects SaveLoadObjs and PostFromLoad on the same GameObject, because LoadIE and GetPostsIE
/// fetch both with GetComponent.
/// </summary>
public class LoadTheGame : MonoBehaviour
{
    #region All the Variables
    /// <summary>
    /// Matched by GameObject name against the saved keysPicked names, and every match has
    /// ColKey.Collecting called on it.
    /// </summary>
    [SerializeField] private GameObject[] keys;
    /// <summary>
    /// Only direct children of this object are searched by name when saved doors are unlocked or
    /// pulled, so deeper descendants are never matched.
    /// </summary>
    [SerializeField] private GameObject doors; //parent
    [SerializeField] private SkydomeCtrl skydomeCtrl;
    [SerializeField] private CheckIfDemo checkifdemo;
    [SerializeField] private PlotSteps plotSteps;
    [SerializeField] private PauseMenu pauseMenu;
    
    [Header("Extra SaveMoments")]
    [SerializeField] private GameObject goNoteOnTable;
    /// <summary>
    /// Destroyed when noNix01 is saved; entries that are null or already destroyed are skipped by
    /// Unity's overloaded null check.
    /// </summary>
    [SerializeField] private GameObject[] goNix01;

    /// <summary>
    /// Handshake between LoadIE and each step: set true before a step and cleared by that step at
    /// its end. For the synchronous steps it is already false when the loop checks it, so the loop
    /// falls straight through; only the post step keeps it true across frames.
    /// </summary>
    private bool wait;
    /// <summary>
    /// Static so other scripts can read it without a reference; it is set true only at the very end
    /// of LoadIE and never reset in this class.
    /// </summary>
    public static bool loaded = false;
    #endregion

    #region Button Press
    /// <summary>
    /// AudioOnOff(true) runs before the coroutine starts; the matching AudioOnOff(false) comes
    /// after the posts have been loaded.
    /// </summary>
    public void LoadGame()
    {
        pauseMenu.AudioOnOff(true);
        StartCoroutine(LoadIE());
    }
    #endregion

    #region The IE which does it all
    private IEnumerator LoadIE()
    {
        // Shared store that every step reads from and fills; it must sit on this same GameObject.
        var SLO = GetComponent<SaveLoadObjs>();

        #region Player setting
        wait = true;
        // Locks the camera and disables Player, CharacterController and NavMeshAgent before the
        // transform is overwritten, since an enabled CharacterController or NavMeshAgent can move
        // the player away from a directly set position.
        DisableEnablePlayer(SLO, false);
        while (wait == true)
        {
            yield return null;
        }
        #endregion

        #region Check for Demo
        // Blocks until CheckIfDemo reports done; while done stays false the load waits here with
        // the player frozen.
        while (checkifdemo.done == false)
        {
            yield return null;
        }
        #endregion

        #region Get Player and General data
        // Player data is applied before general data, and general data sets
        // SaveLoadObjs.totalPosts, which GetPostsIE later uses as its loop bound.
        wait = true;
        GetPlayerData(SLO);
        while (wait == true)
        {
            yield return null;
        }
        wait = true;
        GetGeneralData(SLO);
        while (wait == true)
        {
            yield return null;
        }
        Debug.Log("LOADED----------------------------------------------player and general data");
        #endregion

        #region Get the Comments
        // Comments and likes only refill lists on SaveLoadObjs and touch no scene objects, so
        // their place between general data and posts matters only for that shared state.
        wait = true;
        GetCommentsData(SLO);
        while (wait == true)
        {
            yield return null;
        }
        Debug.Log("LOADED----------------------------------------------comment data");
        #endregion

        #region Get Likes
        wait = true;
        GetLikesData(SLO);
        while (wait == true)
        {
            yield return null;
        }
        Debug.Log("LOADED----------------------------------------------like data");
        #endregion

        #region Get Posts
        wait = true;
        // The only step run as a coroutine, because each post waits across frames on
        // PostFromLoad.posted and on helper components; this wait loop is the one that actually
        // yields.
        StartCoroutine(GetPostsIE(SLO));
        while (wait == true)
        {
            yield return null;
        }
        Debug.Log("LOADED----------------------------------------------post data");
        
        //wait for the images to load properly
        yield return new WaitForSeconds(4f);
        #endregion

        #region LoadingScreen off
        // Runs after the fixed four-second delay and before the player is re-enabled.
        pauseMenu.AudioOnOff(false);
        #endregion

        #region Player again
        wait = true;
        DisableEnablePlayer(SLO, true);
        while(wait == true)
        {
            yield return null;
        }
        #endregion
        
        // Set only after the player has been re-enabled, so code reading loaded sees a fully
        // restored scene.
        LoadTheGame.loaded = true;
    }
    #endregion

    #region DisableEnablePlayer
    /// <summary>
    /// ENABLE true unlocks the camera through GameController.gameCtrl and enables the three player
    /// components; false does the reverse. Everything finishes inside this call, then wait is
    /// cleared.
    /// </summary>
    private void DisableEnablePlayer(SaveLoadObjs SLO, bool ENABLE)
    {
        if (ENABLE == true)
        {
            GameController.gameCtrl.UnlockTheCamera();            
        }
        else
        {
            GameController.gameCtrl.LockTheCamera();
        }
        SLO.player.enabled = ENABLE;
        SLO.player.GetComponent<CharacterController>().enabled = ENABLE;
        SLO.player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = ENABLE;
        wait = false;
        //the enabling works ... i just needed a bool just to make sure it's done. no other actions or anything.
    }
    #endregion

    #region GetPlayerData
    /// <summary>
    /// Restores position and the two look angles from the player file; LookX holds the yaw and
    /// LookY the pitch.
    /// </summary>
    private void GetPlayerData(SaveLoadObjs slo)
    {
        PlayerData data = SaveSystem.LoadPlayer();
        Vector3 position;
        position.x = data.position[0];      
        // The saved height is raised by 0.3 units, so a save at y 1.0 reloads at y 1.3; x and z
        // are used unchanged.
        position.y = data.position[1] + 0.3f;     
        position.z = data.position[2];      
        slo.player.transform.position = position;  
        
        // Both the look scripts' own fields (newRot, rotY) and their transforms are set, so the
        // stored values match the rotation that is applied.
        slo.lookX.newRot = new Vector3(0 , data.lookX, 0); 
        slo.lookY.rotY = data.lookY; 
        slo.lookX.gameObject.transform.eulerAngles = new Vector3(0, data.lookX, 0);  
        slo.lookY.gameObject.transform.eulerAngles = new Vector3(data.lookY, 0, 0);
        wait = false;
    }
    #endregion

    #region GetGeneralData
    /// <summary>
    /// Applies every scene-wide value from the general file, then clears wait.
    /// </summary>
    private void GetGeneralData(SaveLoadObjs slo)
    {
        //reset the posTotal
        SaveLoadObjs.totalPosts = 0;

        GeneralData data = SaveSystem.LoadGeneral();
        // totalPosts becomes the upper bound in GetPostsIE; for example, postedPosts 5 makes it
        // try post files 1 to 5.
        SaveLoadObjs.totalPosts = data.postedPosts;

        #region Keys
        // Every saved name is compared against every key, so each key whose name matches has
        // Collecting called; saved names with no matching key are ignored.
        for (int i = 0; i < data.keysPicked.Length ; i++)
        {
            foreach (GameObject key in keys)
            {
                if (key.name == data.keysPicked[i])
                {
                    key.GetComponent<ColKey>().Collecting();
                }
            }
        }
        #endregion
        
        #region Locked Doors 
        // Each saved door name is checked against all direct children of doors, so children that
        // share a name are all unlocked.
        for (int i = 0; i < data.doorsUnlocked.Length ; i++)
        {
            string doorName = data.doorsUnlocked[i];
            for (int z = 0; z < doors.transform.childCount; z++)
            {
                var go = doors.transform.GetChild(z).gameObject;

                if (go.name == doorName)
                {
                    // Inactive doors are switched on before UnlockDoorIE starts; the coroutine is
                    // hosted by this component, not by the door.
                    if (go.activeSelf != true)
                    {
                        go.SetActive(true);
                    }
                    StartCoroutine(go.GetComponent<Door>().UnlockDoorIE());
                }
            }
        }
        #endregion
        #region Pull Doors
        // Same name search as for unlocked doors, but this runs PulledIE. A door listed in both
        // arrays gets both coroutines, with the unlock started first.
        for (int i = 0; i < data.doorsPulled.Length ; i++)
        {
            for (int z = 0; z < doors.transform.childCount; z++)
            {
                var go = doors.transform.GetChild(z).gameObject;

                if (go.name == data.doorsPulled[i])
                {
                    if (go.activeSelf != true)
                    {
                        go.SetActive(true);  
                    }
                    StartCoroutine(go.GetComponent<Door>().PulledIE());
                }
            }
        }
        #endregion
        
        #region Skies, Grounds & Timeofday & location
        // Looked up by name, so the scene must contain an object named AudioManager that carries
        // an AudioCtrl.
        var audioCtrl = GameObject.Find("AudioManager").GetComponent<AudioCtrl>();

        //set timeofday as in saved version
        audioCtrl.SetTimeOfTheDay(data.time);
        // time 1 selects Sky21 and time 2 selects Sky23; any other value leaves the sky as the
        // scene set it, although SetTimeOfTheDay has already received that value.
        if (data.time == 1)
        {
            skydomeCtrl.Sky21();
        }
        else if (data.time == 2)
        {
            skydomeCtrl.Sky23();
        }

        //set location sounds
        if (data.loc == 0) //outside
        {
            audioCtrl.OutSounds();
        }
        else if (data.loc == 1) //up
        {
            audioCtrl.HouseUpSounds();
        }
        else if (data.loc == 2) //wcnshed
        {
            audioCtrl.WCandShedSounds();
        }
        else if (data.loc == 3) //sauna
        {
            audioCtrl.SaunaSounds();
        }
        else if (data.loc == 4) //down
        {
            audioCtrl.HouseDownSounds();
        }

        //ground, after the location: SaunaSounds does nothing when the ground is already wood
        Player.ground = data.ground;
        #endregion

        #region Note on the Table
        if (data.noteTable)
        {
            // Disabled before the object is switched on, so the SaveProgress component's OnEnable
            // and Start do not run on activation.
            var sp = goNoteOnTable.GetComponent<SaveProgress>();
            if (sp)
            {
                sp.enabled = false;
            }
            goNoteOnTable.SetActive(true);
        }
        #endregion

        #region NIX 01 
        //for the story events. in other words. if Nix can't pot at Magpie. etc.
        if (data.noNix01)
        {
            // The flag is recorded both on plotSteps and on the SaveLoadObjs reached through
            // SaveTheGame.saveGame.
            plotSteps.faledToPostNix01 = true;
            SaveTheGame.saveGame.slo.FaledToPostNix = true;
            foreach (GameObject go in goNix01)
            {
                if (go != null)
                {                    
                    Debug.Log("Destroy :: "+go);
                    Destroy(go);
                }
            }
        }
        #endregion

        #region Radio On / Off
        // Second lookup of AudioManager, reaching its radio.
        var radio = GameObject.Find("AudioManager").GetComponent<AudioCtrl>().radio;
        // Static Radio.on is taken from the file. Only the off case acts, by calling TurnOff, so a
        // radio saved as on keeps whatever state the scene gave it.
        Radio.on = data.radioOn;
        if (!Radio.on)
        {
            radio.TurnOff();
        }
        #endregion


        wait = false;
    }
    #endregion

    #region GetCommentsData
    /// <summary>
    /// Copies the comment arrays from the comment file into the matching SaveLoadObjs lists in
    /// their saved order, then clears wait.
    /// </summary>
    private void GetCommentsData(SaveLoadObjs slo)
    {
        CommentsData data = SaveSystem.LoadUnseenComments();

        // Clearing first keeps entries from the running session from mixing with the saved ones in
        // these three lists.
        slo.postWithUnseenComms.Clear();
        slo.unseenComm.Clear();
        slo.notComComm.Clear();        

        for (int i = 0; i < data.postWithUnseenComm.Length; i++)
        {
            slo.postWithUnseenComms.Add(data.postWithUnseenComm[i]);
        }
        for (int i = 0; i < data.unseen.Length; i++)
        {
            slo.unseenComm.Add(data.unseen[i]);
        }
        for (int i = 0; i < data.notCome.Length; i++)
        {
            slo.notComComm.Add(data.notCome[i]);
        }
        for (int i = 0; i < data.notSentAnsw.Length; i++)
        {
            slo.notSentAnswers.Add(data.notSentAnsw[i]);
        }
        wait = false;
        //the list methods work i just needed a bool just to make sure it's done. no other actions or anything.
    }
    #endregion

    #region GetLikesData
    /// <summary>
    /// Rebuilds the like lists from the likes file. likeGO, likesT and likesN are parallel lists
    /// filled at the same index, so entry i in each describes one object.
    /// </summary>
    private void GetLikesData(SaveLoadObjs slo)
    {
        LikesData data = SaveSystem.LoadLikes();

        slo.likeGO.Clear();
        slo.likesT.Clear();
        slo.likesN.Clear();

        // The loop length comes from likeGoName, so likesTotal and likesNow must be at least as
        // long.
        for (int i = 0; i < data.likeGoName.Length; i++)
        {
            slo.likeGO.Add(data.likeGoName[i]);
            slo.likesT.Add(data.likesTotal[i]);
            slo.likesN.Add(data.likesNow[i]);
        }
        // playerLikes is cleared and refilled on its own, independent of the parallel lists.
        slo.playerLikes.Clear(); 
        for (int i = 0; i < data.playerLikes.Length; i++)
        {
            slo.playerLikes.Add(data.playerLikes[i]);
        }
        wait = false;
    }
    #endregion

    #region GetPostsIEnumerator   
    /// <summary>
    /// Reads post files 1 to totalPosts in order and replays each one through PostFromLoad. A file
    /// is skipped when it is missing or when its psGoPath was already handled, so only the first
    /// file for a path is used. Indices 0 and 1 go through PostCompositeStartPosts; later ones go
    /// through PostComposite and its ActivateWhenPosting helper.
    /// </summary>
    IEnumerator GetPostsIE(SaveLoadObjs slo)
    {
        var postPost = GetComponent<PostFromLoad>();
        // Paths handled so far in this run, searched linearly for every new file.
        List<string> goPaths = new List<string>();

        for (int i = 0; i < SaveLoadObjs.totalPosts; i++)
        {
            // Files are numbered from 1 while i starts at 0; for example, totalPosts 3 reads files
            // 1, 2 and 3. A missing file returns null and also sets SaveLoadObjs.allPostsLoaded.
            PostData data = SaveSystem.LoadPost(i + 1);

            #region filters out the dublicates
            bool safeToPost = true;
            if (data != null )
            {
                for (int psi = 0; psi < goPaths.Count; psi++)
                {
                    if (data.psGoPath == goPaths[psi])
                    {
                        safeToPost = false;
                        break;
                    }
                }
            }
            else { safeToPost = false; }
            #endregion
            
            if (safeToPost)
            {
                // The path is recorded before the scene lookup, so a path whose object is not
                // found still counts as handled for later files.
                goPaths.Add(data.psGoPath);                
                // GameObject.Find accepts slash-separated hierarchy paths but returns only active
                // objects, so an inactive post object is treated as not found and only logged.
                if (GameObject.Find(data.psGoPath) != null)
                {
                    var go = GameObject.Find(data.psGoPath).gameObject;
                    Debug.Log(go.name);

                    //first naturally occurring posts
                    if (i < 2) //first two posts  
                    {
                        // The loop index decides this branch, not the file: the first two indices
                        // are treated as start posts even if one of their files was missing or
                        // skipped.
                        if (go.GetComponent<PostCompositeStartPosts>() != null)
                        {
                            var ps = go.GetComponent<PostCompositeStartPosts>();
                            if (ps.postImage != null)
                            {
                                // The start post's image texture is passed on as it is; when
                                // postImage is null, null is passed instead.
                                var t = ps.postImage.texture;

                                postPost.GetPostContent(ps.post, data.postMood, t);
                                // Handshake with PostFromLoad: posted turns true once the post is
                                // done, this loop waits for that, and setting it back to false
                                // readies the flag for the next post.
                                while (postPost.posted == false)
                                {
                                    yield return null;
                                }
                                postPost.posted = false;
                            }
                            else
                            {
                                postPost.GetPostContent(ps.post, data.postMood, null);
                                while (postPost.posted == false)
                                {
                                    yield return null;
                                }
                                postPost.posted = false;
                            }

                            Debug.Log("Destroy :: "+ps.gameObject.transform.parent.gameObject);
                            // The parent of the start post object is destroyed, not the object
                            // holding the component.
                            Destroy(ps.gameObject.transform.parent.gameObject);
                        }
                        else
                        {
                            Debug.Log("ERROR WINDOW HERE AND BACK TO MAIN MENU?");
                        }
                    }
                    else //2-x posted posts
                    {
                        if (go.GetComponent<PostComposite>() != null)
                        {
                            var ps = go.GetComponent<PostComposite>();

                            if (ps.ActivateWhenPosting != null)
                            {
                                var extraGO = ps.ActivateWhenPosting;                                
                                // Every MonoBehaviour on the helper object is switched off, and
                                // then only the six known helper types are switched back on, so
                                // any other script on it stays off when the object activates.
                                foreach (MonoBehaviour m in extraGO.GetComponents<MonoBehaviour>())
                                {
                                    m.enabled = false;
                                }

                                //reset only the timers
                                var sh = extraGO.GetComponent<ShowAndHideGOs>();
                                // ShowAndHideGOs is re-enabled with destroy false and noWait true;
                                // UpdatePlotSteps and Magpie_PostedUpdateBool also get destroy
                                // false.
                                if (sh != null){
                                    sh.enabled = true;
                                    sh.destroy = false;
                                    sh.noWait = true;
                                }

                                var up = extraGO.GetComponent<UpdatePlotSteps>();
                                if (up != null){
                                    up.enabled = true;
                                    up.destroy = false;
                                }

                                var mPu = extraGO.GetComponent<Magpie_PostedUpdateBool>();
                                if (mPu != null){
                                    mPu.enabled = true;
                                    mPu.destroy = false;
                                }

                                var cl = extraGO.GetComponent<ChangeLocation>();
                                if (cl != null){
                                    cl.enabled = true;
                                }

                                var pn01 = extraGO.GetComponent<PostedNix01>();
                                if (pn01 != null){
                                    pn01.enabled = true;
                                }
                                
                                var ulu = extraGO.GetComponent<UpdateLookUi>();
                                if (ulu != null){
                                    ulu.enabled = true;
                                }

                                //activate the GO
                                extraGO.SetActive(true);
                                Debug.Log("Activating the extra GO :: "+extraGO.name);


                                // The waits run in a fixed order, and each ends only when that
                                // helper disables itself, so a helper that stays enabled holds up
                                // the whole load.
                                if (sh != null)
                                {
                                    while(sh.enabled == true)
                                    {
                                        yield return null;
                                    }
                                }

                                Debug.Log("-----------------------------------CHECK  1/4");

                                if (up != null)
                                {
                                    while(up.enabled == true)
                                    {
                                        yield return null;
                                    }
                                }

                                Debug.Log("-----------------------------------CHECK  2/4");

                                if (mPu != null)
                                {
                                    while(mPu.enabled == true)
                                    {
                                        yield return null;
                                    }
                                }

                                Debug.Log("-----------------------------------CHECK  3/4");

                                if (cl != null)
                                {
                                    while(cl.enabled == true)
                                    {
                                        yield return null;
                                    }
                                }

                                Debug.Log("-----------------------------------CHECK  4/4");

                                if (pn01 != null)
                                {
                                    while(pn01.enabled == true)
                                    {
                                        yield return null;
                                    }
                                }

                                if (ulu != null)
                                {
                                    while(ulu.enabled == true)
                                    {
                                        yield return null;
                                    }
                                }

                                // The helper object is destroyed only after every awaited helper
                                // has turned itself off.
                                Destroy(extraGO);
                                Debug.Log("Destroying the extra GO");
                            }
                            
                            // imgStatus 2 with stored bytes decodes the PNG, and LoadImage resizes
                            // the 2x2 placeholder to the image's real size. imgStatus 1 uses the
                            // object's PreSetPhoto; every other case posts with a null texture.
                            Texture2D tex = null;
                            if (data.byteImg != null && data.imgStatus == 2)
                            {
                                tex = new Texture2D(2, 2);
                                tex.LoadImage(data.byteImg);
                            }
                            else if (data.imgStatus == 1 && ps.PreSetPhoto != null)
                            {
                                tex = ps.PreSetPhoto.texture;
                            }

                            postPost.GetPostContent(ps.post, data.postMood, tex);

                            while (postPost.posted == false)
                            {
                                yield return null;
                            }
                            postPost.posted = false;

                            // When the grandparent's name contains grpA0, the whole grandparent
                            // group is destroyed; otherwise only the parent is.
                            if (ps.gameObject.transform.parent.transform.parent.gameObject.name.Contains("grpA0"))
                            {
                                Debug.Log("Destroy :: "+ps.gameObject.transform.parent.transform.parent.gameObject);
                                Destroy(ps.gameObject.transform.parent.transform.parent.gameObject);
                            }
                            else
                            {
                                Debug.Log("Destroy :: "+ps.gameObject.transform.parent.gameObject);
                                Destroy(ps.gameObject.transform.parent.gameObject);
                            }
                        }
                        else
                        {
                            Debug.Log("ERROR WINDOW HERE AND BACK TO MAIN MENU?");
                        }
                    }
                }
            }
            else
            {
                // Reached for a missing file or a repeated path; a log is written and the loop
                // goes on to the next index.
                Debug.Log("ERROR WINDOW HERE AND BACK TO MAIN MENU?");
            }
        }
        // Cleared after the last index, which releases LoadIE's wait on the post step.
        wait = false;
        yield return null;
    }
    #endregion
}
#region Data Files
/// <summary>
/// Position is stored as three floats because BinaryFormatter needs [Serializable] types and
/// Vector3 is not marked as one; yaw comes from LookX.newRot.y and pitch from LookY.rotY.
/// </summary>
[System.Serializable] //player
public class PlayerData
{
    public float[] position;
    public float lookX;
    public float lookY;

    public PlayerData(Player p, LookX lX, LookY lY)
    {
        position = new float[3];
        position[0] = p.transform.position.x;
        position[1] = p.transform.position.y;
        position[2] = p.transform.position.z;

        lookX = lX.newRot.y;
        lookY = lY.rotY;
    }
}

/// <summary>
/// A saved post: the hierarchy path GetPostsIE finds it by, the mood passed back to GetPostContent,
/// the image status and the PNG bytes.
/// </summary>
[System.Serializable] //post
public class PostData
{
    public string psGoPath;
    public int postMood;
    public int imgStatus;
    public byte[] byteImg;

    public PostData(string PATH, int MOOD, Texture2D tex, int status)
    {
        psGoPath  = PATH;
        postMood  = MOOD;
        // EncodeToPNG runs on every save, so the texture passed in must be non-null and readable;
        // the bytes are kept even when imgStatus later selects the preset photo.
        byteImg   = tex.EncodeToPNG();
        imgStatus = status;
    }
}
#endregion

#region SaveSystem
/// <summary>
/// Each save opens its file with FileMode.Create, which replaces any existing file, and every save
/// except SavePost then clears SaveLoadObjs.saving. Each load logs and returns null when the file
/// is absent.
/// </summary>
public static class SaveSystem
{  
    #region Player Save and Load
    public static void SavePlayer(Player p, LookX lX, LookY lY)
    {
        BinaryFormatter formatter = new BinaryFormatter();

        // The path is plain string concatenation, so any separators must be part of savesFolder or
        // the file names.
        FileStream stream = new FileStream(Application.persistentDataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.playerFile, FileMode.Create);

        PlayerData data = new PlayerData(p, lX, lY);

        formatter.Serialize(stream, data);
        stream.Close();
        SaveLoadObjs.saving = false;
    }

    public static PlayerData LoadPlayer()
    {
        string path = Application.persistentDataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.playerFile;
        
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream stream = new FileStream(path, FileMode.Open);

            // The as cast yields null rather than throwing when the file holds a different type.
            PlayerData data = formatter.Deserialize(stream) as PlayerData;
            stream.Close();

            return data;
        }
        else
        {
            Debug.LogError("Save file not found in : " + path);
            return null;
        }
    }
    #endregion

    #region General save and load
    public static void SaveGeneral(PlotSteps PS, SaveLoadObjs SLO)
    {
        BinaryFormatter formatter = new BinaryFormatter();

        FileStream stream = new FileStream(Application.persistentDataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.generalFile, FileMode.Create);

        GeneralData data = new GeneralData(PS, SLO);

        formatter.Serialize(stream, data);
        stream.Close();
        SaveLoadObjs.saving = false;
    }

    public static GeneralData LoadGeneral()
    {
        string path = Application.persistentDataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.generalFile;

        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream Stream = new FileStream(path, FileMode.Open);

            GeneralData data = formatter.Deserialize(Stream) as GeneralData;
            Stream.Close();

            return data;
        }
        else
        {
            Debug.LogError("Save file not found in : " + path);
            return null;
        }
    }
    #endregion        

    #region Post Save and Load
    /// <summary>
    /// The file name is postFile plus place plus .fun, while LoadPost builds postFile plus a number
    /// plus .fun, so place must be the post's number as text for GetPostsIE to find the file.
    /// </summary>
    public static void SavePost(string p, int m, string place, Texture2D img, int imgStatus)
    {   
        BinaryFormatter formatter = new BinaryFormatter();

        string PostName = SaveLoadObjs.postFile + place+".fun";
        Debug.Log(SaveLoadObjs.totalPosts+" :: "+PostName);

        FileStream stream = new FileStream(Application.persistentDataPath + SaveLoadObjs.savesFolder + PostName, FileMode.Create);

        PostData data = new PostData(p, m, img, imgStatus);

        formatter.Serialize(stream, data);
        stream.Close();
    }

    public static PostData LoadPost(int PostNumber)
    {
        string PostName = SaveLoadObjs.postFile + PostNumber + ".fun";
        string path = Application.persistentDataPath + SaveLoadObjs.savesFolder + PostName;
        Debug.Log("getting file ::"+path);
            
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream stream = new FileStream(path, FileMode.Open);

            PostData data = formatter.Deserialize(stream) as PostData;
            stream.Close();

            return data;
        }
        else
        {
            // A missing numbered file marks allPostsLoaded true and writes a plain log message,
            // where the other loads log an error.
            SaveLoadObjs.allPostsLoaded = true;
            Debug.Log("Save file not found in : " + path);
            return null;
        }
    }
    #endregion

    #region Comment Triggers Save and Load
    /// <summary>
    /// Replaces the comment file with a fresh CommentsData built from SLO's lists.
    /// </summary>
    public static void SaveCommentStatus(SaveLoadObjs SLO)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream stream = new FileStream(Application.persistentDataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.commentFile, FileMode.Create);

        CommentsData data = new CommentsData(SLO);

        formatter.Serialize(stream, data);
        stream.Close();
        SaveLoadObjs.saving = false;
    }

    /// <summary>
    /// Read by GetCommentsData, which copies each returned array into SLO.
    /// </summary>
    public static CommentsData LoadUnseenComments()
    {
        string path = Application.persistentDataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.commentFile;

        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream Stream = new FileStream(path, FileMode.Open);

            CommentsData data = formatter.Deserialize(Stream) as CommentsData;
            Stream.Close();

            return data;
        }
        else
        {
            Debug.LogError("Save file not found in : " + path);
            return null;
        }
    }
    #endregion

    #region Likes Save and Load
    /// <summary>
    /// Replaces the likes file with a fresh LikesData built from SLO.
    /// </summary>
    public static void SaveLikes(SaveLoadObjs SLO)
    {
        BinaryFormatter formatter = new BinaryFormatter();

        FileStream stream = new FileStream(Application.persistentDataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.likesFile, FileMode.Create);

        LikesData data = new LikesData(SLO);

        formatter.Serialize(stream, data);
        stream.Close();
        SaveLoadObjs.saving = false;
    }

    /// <summary>
    /// Read by GetLikesData, which rebuilds the parallel like lists from the returned arrays.
    /// </summary>
    public static LikesData LoadLikes()
    {
        string path = Application.persistentDataPath + SaveLoadObjs.savesFolder + SaveLoadObjs.likesFile;

        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream Stream = new FileStream(path, FileMode.Open);

            LikesData data = formatter.Deserialize(Stream) as LikesData;
            Stream.Close();

            return data;
        }
        else
        {
            Debug.LogError("Save file not found in : " + path);
            return null;
        }
    }
    #endregion
}
#endregion
