/*
 * Round-trips the save files through SaveSystem and checks three small scripts inside the headless
 * engine host. The save test builds an inactive holder with the player, look, plot and
 * SaveLoadObjs components and fills their lists by hand. It writes each file, then loads each one
 * back and compares it field by field. The look test reads CheckIfLooking.angle after moving a
 * camera and a target, with no frame stepped in between. The last test activates objects carrying
 * UpdatePlotSteps and UpdateLookUi, steps a frame, and checks the flags and page they set and that
 * they switch off or, with destroy set, remove their object.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The save files, and the scripts CheckIfLooking, UpdatePlotSteps and UpdateLookUi.</summary>
    public class BuildTests : GameTest
    {
        [Fact]
        public void SaveSystemWritesAndReadsBackEverySaveFile()
        {
            // The saves folder is created under the test's temporary data path before anything is
            // written.
            Directory.CreateDirectory(dataPath + SaveLoadObjs.savesFolder);
            GameObject holder = new GameObject("Player");
            // Kept inactive so the components added below do not wake, and the values set by hand
            // stay as they are until the saves read them.
            holder.SetActive(false);
            holder.transform.position = new Vector3(1, 2, 3);
            Player player = holder.AddComponent<Player>();
            LookX lookX = holder.AddComponent<LookX>();
            LookY lookY = holder.AddComponent<LookY>();
            // LoadPlayer is expected to return the y of newRot (45) as lookX and rotY (-20) as
            // lookY.
            lookX.newRot = new Vector3(0, 45, 0);
            lookY.rotY = -20;
            PlotSteps plot = holder.AddComponent<PlotSteps>();
            plot.listKeysFound.Add("Key01");
            SaveLoadObjs slo = holder.AddComponent<SaveLoadObjs>();
            slo.doorsUnlocked.Add("Door01");
            slo.doorOpen.Add("Door02");
            slo.unseenComm.Add("c1_01");
            slo.notComComm.Add("c1_02");
            slo.postWithUnseenComms.Add("p1");
            slo.playerLikes.Add("p1");
            // A static, which GameTest puts back to its first value before each test; the general
            // save is expected to carry it as postedPosts 2.
            SaveLoadObjs.totalPosts = 2;
            slo.goCommentFeed = new GameObject("CommentFeed");
            GameObject thread = new GameObject("c1");
            thread.transform.SetParent(slo.goCommentFeed.transform);
            // One comment thread, c1, under the feed, with a single like entry for c1_01 (3 now, 9
            // in total), which the likes file must return as parallel one-element arrays.
            thread.AddComponent<LikeAmounts>().likeInfos.Add(new LikeAmounts.LikeGO { goName = "c1_01", likesNow = 3, likesTotal = 9 });
            Texture2D photo = new Texture2D(4, 4);
            photo.ReadPixels(new Rect(0, 0, 4, 4), 0, 0);

            SaveSystem.SavePlayer(player, lookX, lookY);
            SaveSystem.SaveGeneral(plot, slo);
            SaveSystem.SaveCommentStatus(slo);
            SaveSystem.SaveLikes(slo);
            // The last argument, 1, is the number that LoadPost(1) reads back below; nothing is
            // saved under 2.
            SaveSystem.SavePost("Posts/p1", 2, "1", photo, 1);

            PlayerData p = SaveSystem.LoadPlayer();
            Assert.Equal(new float[] { 1, 2, 3 }, p.position);
            Assert.Equal(45, p.lookX);
            Assert.Equal(-20, p.lookY);
            GeneralData g = SaveSystem.LoadGeneral();
            Assert.Equal(2, g.postedPosts);
            Assert.Equal(new[] { "Key01" }, g.keysPicked);
            Assert.Equal(new[] { "Door01" }, g.doorsUnlocked);
            Assert.Equal(new[] { "Door02" }, g.doorsPulled);
            CommentsData c = SaveSystem.LoadUnseenComments();
            Assert.Equal(new[] { "c1_01" }, c.unseen);
            Assert.Equal(new[] { "c1_02" }, c.notCome);
            Assert.Equal(new[] { "p1" }, c.postWithUnseenComm);
            LikesData l = SaveSystem.LoadLikes();
            Assert.Equal(new[] { "c1_01" }, l.likeGoName);
            Assert.Equal(new[] { 9 }, l.likesTotal);
            Assert.Equal(new[] { 3 }, l.likesNow);
            Assert.Equal(new[] { "p1" }, l.playerLikes);
            PostData post = SaveSystem.LoadPost(1);
            Assert.Equal("Posts/p1", post.psGoPath);
            Assert.Equal(2, post.postMood);
            // Texture2D.LoadImage resizes the texture to the decoded image, so a width of 4 shows
            // that the saved bytes hold the 4 by 4 photo.
            Texture2D back = new Texture2D(1, 1);
            back.LoadImage(post.byteImg);
            Assert.Equal(4, back.width);
            Assert.Equal(photo.GetPixel(2, 2), back.GetPixel(2, 2));
            Assert.Null(SaveSystem.LoadPost(2));
            Assert.True(SaveLoadObjs.allPostsLoaded);
        }

        [Fact]
        public void CheckIfLookingGivesTheAngleToItsTargetWhenRead()
        {
            // Tagged MainCamera so that Camera.main finds this camera.
            GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            GameObject target = new GameObject("Target");
            target.transform.position = new Vector3(0, 0, 10);
            CheckIfLooking looking = new GameObject("Looker").AddComponent<CheckIfLooking>();
            looking.goToLook = target;

            // With the target straight ahead of a camera at the origin that faces +z, the angle is
            // 0, checked to 3 decimal places.
            Assert.Equal(0, looking.angle, 3);
            target.transform.position = new Vector3(10, 0, 10);
            // At (10, 0, 10) the direction is 45 degrees off the forward axis, since atan(10 / 10)
            // is 45.
            Assert.Equal(45, looking.angle, 3);
            cam.transform.rotation = Quaternion.Euler(0, 180, 0);
            // Turned 180 degrees, the camera faces -z, and the angle between (0, 0, -1) and the
            // direction to (10, 0, 10) is 135.
            Assert.Equal(135, looking.angle, 3);
        }

        [Fact]
        public void PostedStepsSetTheirFlagsAndPageThenSwitchOff()
        {
            GameObject gameSystem = new GameObject("GameSystem");
            gameSystem.SetActive(false);
            PlotSteps plot = gameSystem.AddComponent<PlotSteps>();
            // The controller's static is set by hand here, because this test loads no scene.
            GameController.gameCtrl = gameSystem.AddComponent<GameController>();
            GameObject page = new GameObject("Page1");
            page.SetActive(false);
            LookUIPagesShowHide pages = page.AddComponent<LookUIPagesShowHide>();

            GameObject activate = new GameObject("ActivateWhenPosting");
            activate.SetActive(false);
            UpdatePlotSteps steps = Set(activate.AddComponent<UpdatePlotSteps>(), "_postedP01Announcement", true);
            Set(steps, "_gotBasementKey", true);
            UpdateLookUi lookUi = Set(activate.AddComponent<UpdateLookUi>(), "_lookUi", pages);
            Set(lookUi, "_pageToShow", 2);
            // Activating the object wakes both scripts together, and a single Step runs the one
            // frame in which they do their work.
            activate.SetActive(true);
            UnityHost.Step();

            Assert.True(plot.postedP01Announcement);
            Assert.True(plot.gotBasementKey);
            // Only the flags that were wired true change; postedP01Note was not wired and stays
            // false.
            Assert.False(plot.postedP01Note);
            Assert.Equal(2, pages.pageToShow);
            Assert.False(steps.enabled);
            Assert.False(lookUi.enabled);
            // The scripts switch themselves off, but without destroy their object stays.
            Assert.True(activate != null);

            GameObject once = new GameObject("ActivateOnce");
            // Set returns its target, so destroy is set on the same component; this object is
            // active from creation, unlike the first.
            Set(once.AddComponent<UpdatePlotSteps>(), "_postedP01Note", true).destroy = true;
            UnityHost.Step();
            Assert.True(plot.postedP01Note);
            // Unity's overloaded equality makes a destroyed object compare equal to null, so this
            // checks that destroy removed the object.
            Assert.True(once == null);
            Assert.Empty(errors);
        }
    }
}
