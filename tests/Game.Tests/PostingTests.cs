/*
 * Tests making a post from the world and from a look-closer page. Builder methods create the
 * needed objects inside the setup callback of NewGame and keep references in fields for the test
 * body. The flow is the same in each test: share the opening post, close the phone, turn towards
 * the objects, hold the left mouse button until the phone opens on the composer, wait for typing
 * to end, then share, rewrite or cancel. After that the tests check the feed card, the comment
 * thread, the saved post record and the mood counters.
 */
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Composing and publishing a post from a world object and from a look-closer page.</summary>
    public class PostingTests : GameTest
    {
        /// <summary>
        /// Texts that post01_10's two options type; the first composer text shows option one and
        /// the second shows option two.
        /// </summary>
        private const string OptionOne = "A photo for Friend One, option one";
        private const string OptionTwo = "A photo, option two";

        // world spot (post01_10: photo, two options)
        private GameObject spot, afterPost;
        /// <summary>
        /// The composite on the aim target; its BoxCollider is the collider WalkToTheSpot waits
        /// for, and its CompositeTry counts photo attempts.
        /// </summary>
        private PostComposite spotComp;
        // look-closer page (post01_02: text only)
        private GameObject page, lookPost;
        private LookActionPost postButton;

        /// <summary>
        /// PostSpot (ActionGrp) / 0 ActiveArea (trigger) + Post / PostComp01_10 (tag_pic,
        /// PostComposite) + Icons (IconsPost), ahead-right of the player (the scene's keys, door and
        /// radio lie on the axes); AfterPost is ActivateWhenPosting.
        /// </summary>
        private void BuildPostSpot(Scenes.GameScene g)
        {
            // The group is placed at (4, 0, 4). Its trigger box is 6 by 4 by 6, and the aim target
            // sits 1.7 up inside the Post child. The target is tagged tag_pic and put on the
            // PlayerRaycast layer with its own BoxCollider, so the player's aim can hit it.
            GameObject grp = Scenes.Root(g.roots, "PostSpot", false);
            grp.transform.position = new Vector3(4, 0, 4);
            ActionGrp actionGrp = grp.AddComponent<ActionGrp>();
            GameObject area = Scenes.Child(grp, "ActiveArea");
            BoxCollider trigger = area.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(6, 4, 6);
            area.AddComponent<MeshRenderer>();
            area.AddComponent<ActiveArea>();

            spot = Scenes.Child(grp, "Post");
            GameObject target = Scenes.Child(spot, "PostComp01_10");
            target.transform.localPosition = new Vector3(0, 1.7f, 0);
            target.tag = "tag_pic";
            target.layer = LayerMask.NameToLayer("PlayerRaycast");
            target.AddComponent<BoxCollider>();
            spotComp = target.AddComponent<PostComposite>();
            spotComp.post = Scenes.MakePost("post01_10");

            // The Icons object gets a sprite icon and an animated icon; the first test expects it
            // to be hidden once the composer has typed.
            GameObject icons = Scenes.Child(spot, "Icons");
            IconsPost iconsPost = icons.AddComponent<IconsPost>();
            iconsPost.Icon = Scenes.Child(icons, "Icon");
            iconsPost.Icon.AddComponent<SpriteRenderer>();
            iconsPost.IconAnim = Scenes.Child(icons, "IconAnim");
            iconsPost.IconAnim.AddComponent<Animator>();

            // Kept inactive at first so the test can see the post turn it on.
            afterPost = Scenes.Child(grp, "AfterPost");
            afterPost.SetActive(false);
            spotComp.ActivateWhenPosting = afterPost;
            // ActionGrp is given the aim target and the icons.
            actionGrp.goAction = target;
            actionGrp.goIcons = icons;
        }

        /// <summary>
        /// A tag_look box ahead-right showing Panel_Look/Page_Post (CheckWhenToShowX, one act before
        /// the X) with its post button; the composite sits under Posts, so CheckIfDemo hides it.
        /// </summary>
        private void BuildLookPage(Scenes.GameScene g)
        {
            // Placed at (2, 1.7, 2), on the same diagonal as the post spot but nearer, so the 45
            // degree turn in PostTheOpening aims at it.
            GameObject look = Scenes.Root(g.roots, "LookSpot", false);
            look.transform.position = new Vector3(2, 1.7f, 2);
            look.tag = "tag_look";
            look.layer = LayerMask.NameToLayer("PlayerRaycast");
            look.AddComponent<BoxCollider>();
            look.AddComponent<MeshRenderer>();
            LookCloser lookCloser = look.AddComponent<LookCloser>();

            page = Scenes.UIChild(g.lookPanel, "Page_Post", 600, 600);
            lookCloser.goLookThis = page;
            // With one act needed before the X, the close button stays hidden until something on
            // the page counts as done; in the last test that act is the post.
            Set(page.AddComponent<CheckWhenToShowX>(), "actsBeforeExit", 1);
            GameObject button = Scenes.UIChild(page, "Button_Post", 100, 40);
            Scenes.AddButton(button);
            // The inactive HoldAnim child is the hold animation that the post button is wired to
            // through _goAnim.
            GameObject anim = Scenes.UIChild(button, "HoldAnim", 100, 40);
            anim.AddComponent<Animator>();
            anim.SetActive(false);
            postButton = button.AddComponent<LookActionPost>();
            page.SetActive(false);

            // The composite is a child of the scene's posts root rather than of the page, and the
            // post button only reaches it through _postComposite.
            lookPost = Scenes.Child(g.posts, "LookPost");
            PostComposite comp = Scenes.Child(lookPost, "PostComp01_02").AddComponent<PostComposite>();
            comp.post = Scenes.MakePost("post01_02");
            Set(postButton, "_goAnim", anim);
            Set(postButton, "_postComposite", comp);
            Set(postButton, "checkNull", page.GetComponent<CheckWhenToShowX>());
        }

        /// <summary>
        /// Shares the opening's third post, closes the phone and turns the player 45 degrees right
        /// with the mouse, towards this test's objects.
        /// </summary>
        private static void PostTheOpening(Scenes.GameScene g)
        {
            // Sharing clears Player.currentPostComp; waiting for that, rather than for the feed,
            // is enough before closing the phone.
            g.shareButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => Player.currentPostComp == null, 5));
            g.phoneCloseButton.onClick.Invoke();
            Assert.False(GameController.phoneOpen);
            Assert.True(Player.canInterract);
            // Half of the Mouse X axis turns the player until the yaw passes 44.9; the turn stops
            // on that frame, so the final angle is at least that and can go slightly past it.
            UnityHost.SetAxis("Mouse X", 0.5f);
            Assert.True(UnityHost.RunUntil(() => g.player.transform.eulerAngles.y > 44.9f, 2));
            UnityHost.SetAxis("Mouse X", 0);
        }

        /// <summary>Walks into the spot's area (its ActiveArea turns the aim collider on).</summary>
        private void WalkToTheSpot()
        {
            // Forward input goes on until the aim collider becomes enabled, with a three-second
            // limit; the player stops there, still inside the area.
            BoxCollider aim = spotComp.GetComponent<BoxCollider>();
            UnityHost.SetAxis("Vertical", 1);
            Assert.True(UnityHost.RunUntil(() => aim.enabled, 3));
            UnityHost.SetAxis("Vertical", 0);
        }

        /// <summary>Holds the left button on what the player aims at until the composer has typed.</summary>
        private static void HoldToCompose(Scenes.GameScene g)
        {
            // The button is held until the phone opens, so a hold that is too short fails here
            // rather than later.
            UnityHost.MouseDown(0);
            Assert.True(UnityHost.RunUntil(() => GameController.phoneOpen, 3));
            UnityHost.MouseUp(0);
            Assert.True(UnityHost.RunUntil(() => !g.dialogCtrl.typing, 5));
        }

        /// <summary>
        /// The common start for the rewrite and cancel tests: a spot, the opening shared, the spot
        /// reached and post01_10 typed as option one.
        /// </summary>
        private Scenes.GameScene ComposeAtTheSpot()
        {
            Scenes.GameScene g = NewGame(BuildPostSpot);
            PostTheOpening(g);
            WalkToTheSpot();
            HoldToCompose(g);
            return g;
        }

        [Fact]
        public void HoldingTheMouseOnAPostSpotTakesAPhotoTypesAndShares()
        {
            Scenes.GameScene g = NewGame(BuildPostSpot);
            PostTheOpening(g);
            WalkToTheSpot();
            // The feed count and positive count are taken before posting, so a later assert can
            // check that each went up by exactly one.
            int posts = SaveLoadObjs.totalPosts, positive = g.dialogCtrl.posPosts;
            // A short tap composes nothing and leaves the icons to the finished hold below.
            UnityHost.MouseDown(0);
            UnityHost.RunSeconds(0.3f);
            UnityHost.MouseUp(0);
            UnityHost.RunSeconds(1.5f);
            Assert.False(GameController.phoneOpen);

            // The timing of a full hold: after 0.9 seconds nothing is posting yet, the flash shows
            // within the next half second, the camera sound plays, and the phone opens within two
            // more seconds.
            UnityHost.MouseDown(0);
            UnityHost.RunSeconds(0.9f);
            Assert.False(Player.Posting);
            Assert.True(UnityHost.RunUntil(() => g.flash.activeSelf, 0.5f));
            Assert.True(g.cameraSound.isPlaying);
            Assert.True(UnityHost.RunUntil(() => GameController.phoneOpen, 2));
            UnityHost.MouseUp(0);
            Assert.True(g.panelPostComp.activeSelf);
            Assert.False(g.panelPostFeed.activeSelf);
            // The photo taken for this post is kept so it can be matched by reference against the
            // feed card and the saved record.
            Texture photo = g.composerPhoto.texture;
            Assert.NotNull(photo);
            Assert.True(g.composerPhoto.gameObject.activeSelf);
            Assert.True(g.dialogCtrl.typing);
            // Share stays disabled while the composer types and becomes usable once typing ends,
            // when the rewrite button also shows.
            Assert.False(g.shareButton.interactable);
            Assert.True(UnityHost.RunUntil(() => g.typingSound.isPlaying, 1));
            Assert.True(UnityHost.RunUntil(() => !g.dialogCtrl.typing, 5));
            Assert.True(UnityHost.RunUntil(() => !spot.transform.Find("Icons").gameObject.activeSelf, 1));
            Assert.Equal(OptionOne, g.composerText01.text);
            Assert.True(g.shareButton.interactable);
            Assert.True(g.rewriteButton.gameObject.activeSelf);

            g.shareButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => spot == null, 3));
            // The new card is the feed's second child and is named after the post with a leading
            // "p"; its text and photo must be the composed ones.
            Transform card = g.panelPosts.transform.GetChild(1);
            Assert.Equal("ppost01_10", card.name);
            Assert.Equal(OptionOne, card.Find("TextImg").GetComponent<TextMeshProUGUI>().text);
            Assert.Same(photo, card.Find("PostImg").GetComponent<RawImage>().texture);
            // The comment thread, named "c" plus the post name, holds only the comments for the
            // chosen option: C1 for option one, with no C2.
            Transform thread = g.panelPostComm.transform.Find("cpost01_10");
            Assert.NotNull(thread.Find("post01_10_C1_1_0_0"));
            Assert.Null(thread.Find("post01_10_C2_1_0_0"));
            Assert.Equal(posts + 1, SaveLoadObjs.totalPosts);
            // Option one saves mood 1 with image status 2 and the same texture, and raises the
            // positive count by one.
            SaveLoadObjs.UnsavedPostInfo saved = g.saveLoadObjs.postedPosts[g.saveLoadObjs.postedPosts.Count - 1];
            Assert.Equal(1, saved.mood);
            Assert.Equal(2, saved.imgStatus);
            Assert.Same(photo, saved.texture);
            Assert.Equal(positive + 1, g.dialogCtrl.posPosts);
            Assert.True(afterPost.activeSelf);
            Assert.True(g.panelPostFeed.activeSelf);
            Assert.False(g.panelPostComp.activeSelf);
            Assert.False(Player.Posting);
            Assert.Empty(errors);
        }

        [Fact]
        public void RewriteSwitchesBetweenTheOptionsAndTheSharedOneCounts()
        {
            Scenes.GameScene g = ComposeAtTheSpot();
            int negative = g.dialogCtrl.negPosts;

            // Each rewrite locks share, hides rewrite and types the other option into the other
            // text field, switching which field is shown.
            g.rewriteButton.onClick.Invoke();
            Assert.False(g.shareButton.interactable);
            Assert.False(g.rewriteButton.gameObject.activeSelf);
            Assert.True(UnityHost.RunUntil(() => !g.dialogCtrl.typing, 5));
            Assert.Equal(OptionTwo, g.composerText02.text);
            Assert.True(g.composerText02.gameObject.activeSelf);
            Assert.False(g.composerText01.gameObject.activeSelf);

            // The options keep alternating: two, then one, then two again.
            g.rewriteButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => !g.dialogCtrl.typing, 5));
            Assert.True(g.composerText01.gameObject.activeSelf);
            Assert.Equal(OptionOne, g.composerText01.text);
            g.rewriteButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => !g.dialogCtrl.typing, 5));
            Assert.Equal(OptionTwo, g.composerText02.text);

            // Sharing option two gives the card option two's text, a thread with C2 comments and
            // no C1, mood 2, and one more negative post.
            g.shareButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => spot == null, 3));
            Assert.Equal(OptionTwo, g.panelPosts.transform.Find("ppost01_10/TextImg").GetComponent<TextMeshProUGUI>().text);
            Transform thread = g.panelPostComm.transform.Find("cpost01_10");
            Assert.NotNull(thread.Find("post01_10_C2_1_0_0"));
            Assert.Null(thread.Find("post01_10_C1_1_0_0"));
            Assert.Equal(negative + 1, g.dialogCtrl.negPosts);
            Assert.Equal(2, g.saveLoadObjs.postedPosts[g.saveLoadObjs.postedPosts.Count - 1].mood);
            Assert.Empty(errors);
        }

        [Fact]
        public void CancelClearsTheComposerAndReopeningTakesANewPhoto()
        {
            Scenes.GameScene g = ComposeAtTheSpot();
            Texture first = g.composerPhoto.texture;
            int posts = SaveLoadObjs.totalPosts;

            // Cancel leaves the composer for the feed, clears its photo and text, and ends
            // posting, but leaves the phone open, so close is pressed separately.
            g.cancelButton.onClick.Invoke();
            Assert.False(g.panelPostComp.activeSelf);
            Assert.True(g.panelPostFeed.activeSelf);
            Assert.Null(g.composerPhoto.texture);
            Assert.Equal("", g.composerText01.text);
            Assert.False(Player.Posting);
            g.phoneCloseButton.onClick.Invoke();
            Assert.False(GameController.phoneOpen);
            Assert.True(Player.canInterract);

            // The player is still in the area, so holding again works without walking. It takes a
            // new photo object, CompositeTry reaches 2, the text starts again on option one, and
            // nothing has been published.
            HoldToCompose(g);
            Assert.NotNull(g.composerPhoto.texture);
            Assert.NotSame(first, g.composerPhoto.texture);
            Assert.Equal(2, spotComp.CompositeTry);
            Assert.Equal(OptionOne, g.composerText01.text);
            Assert.Equal(posts, SaveLoadObjs.totalPosts);
            Assert.Null(g.panelPosts.transform.Find("ppost01_10"));
            Assert.Empty(errors);
        }

        [Fact]
        public void HoldingALookPagePostButtonComposesATextPostAndTheButtonFollowsThePhone()
        {
            Scenes.GameScene g = NewGame(BuildLookPage);
            PostTheOpening(g);
            // The text post's composite is hidden before anything is composed.
            Assert.False(lookPost.activeSelf);
            // A click on the box opens the look page; its close button stays hidden because no act
            // is done yet.
            UnityHost.MouseDown(0);
            Assert.True(UnityHost.RunUntil(() => page.activeInHierarchy, 2));
            UnityHost.MouseUp(0);
            Assert.False(g.lookPanel.transform.Find("Button_Close").gameObject.activeSelf);
            Button button = postButton.GetComponent<Button>();
            Assert.False(button.interactable);
            // A press before the button is usable does nothing, however long it is held.
            PointerEventData pointer = new PointerEventData();
            UnityHost.MouseDown(0);
            postButton.OnPointerDown(pointer);
            UnityHost.RunSeconds(1.5f);
            UnityHost.MouseUp(0);
            postButton.OnPointerUp(pointer);
            Assert.False(GameController.phoneOpen || Player.Posting);
            Assert.True(button.interactable);
            int positive = g.dialogCtrl.posPosts;

            // Once the button is usable, entering it and holding works like the world hold:
            // nothing at 0.9 seconds, then the phone opens within two more seconds.
            postButton.OnPointerEnter(pointer);
            UnityHost.MouseDown(0);
            postButton.OnPointerDown(pointer);
            UnityHost.RunSeconds(0.9f);
            Assert.False(GameController.phoneOpen);
            Assert.True(UnityHost.RunUntil(() => GameController.phoneOpen, 2));
            UnityHost.MouseUp(0);
            postButton.OnPointerUp(pointer);
            Assert.True(UnityHost.RunUntil(() => !g.dialogCtrl.typing, 5));
            // A text-only post shows no photo and no rewrite button, plays no camera sound, and
            // locks the post button while composing.
            Assert.Equal("Extra post two, text only", g.composerText01.text);
            Assert.False(g.composerPhoto.gameObject.activeSelf);
            Assert.False(g.rewriteButton.gameObject.activeSelf);
            Assert.False(g.cameraSound.isPlaying);
            Assert.False(button.interactable);

            // Closed without a post: the button comes back (LookActionPost checks the phone 1.2 s
            // after composing: one closed sooner leaves the button locked).
            UnityHost.RunSeconds(1.2f);
            g.cancelButton.onClick.Invoke();
            g.phoneCloseButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => button.interactable, 2));

            // The second hold skips OnPointerEnter and still composes, which shows the entered
            // state from the first hold is still held.
            UnityHost.MouseDown(0);
            postButton.OnPointerDown(pointer);
            Assert.True(UnityHost.RunUntil(() => GameController.phoneOpen, 2));
            UnityHost.MouseUp(0);
            postButton.OnPointerUp(pointer);
            Assert.True(UnityHost.RunUntil(() => !g.dialogCtrl.typing, 5));
            g.shareButton.onClick.Invoke();
            // After sharing and 1.2 seconds, the composite object has been destroyed.
            UnityHost.RunSeconds(1.2f);
            Assert.True(lookPost == null);
            // A text post's card uses the TextOnly field and hides PostImg; its record has image
            // status 0, no texture and mood 0, and the positive count does not change.
            Transform card = g.panelPosts.transform.GetChild(1);
            Assert.Equal("ppost01_02", card.name);
            Assert.Equal("Extra post two, text only", card.Find("TextOnly").GetComponent<TextMeshProUGUI>().text);
            Assert.False(card.Find("PostImg").gameObject.activeSelf);
            SaveLoadObjs.UnsavedPostInfo saved = g.saveLoadObjs.postedPosts[g.saveLoadObjs.postedPosts.Count - 1];
            Assert.Equal(0, saved.imgStatus);
            Assert.Null(saved.texture);
            Assert.Equal(0, saved.mood);
            Assert.Equal(positive, g.dialogCtrl.posPosts);

            // Posted: the button goes once the phone closes.
            g.phoneCloseButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => postButton == null, 2));
            Assert.True(page.activeSelf);
            // The post was the page's act: its X shows, stays with a further act, and hands control back.
            Button close = g.lookPanel.transform.Find("Button_Close").GetComponent<Button>();
            Assert.True(close.gameObject.activeSelf);
            // The post already met the one act the page needs, so a further act leaves the X
            // showing.
            page.GetComponent<CheckWhenToShowX>().AddToActsDone();
            Assert.True(close.gameObject.activeSelf);
            // Pressing the X hides both the panel and the page, and gives back interaction and
            // looking.
            close.onClick.Invoke();
            Assert.False(g.lookPanel.activeSelf || page.activeSelf);
            Assert.True(Player.canInterract && g.lookX.enabled);
            Assert.Empty(errors);
        }
    }
}
