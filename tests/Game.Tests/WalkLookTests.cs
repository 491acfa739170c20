/*
 * Drives a game scene through the test host to check first-person walking and looking, the look
 * prompt near an object, the on-screen cursor, and the close-look panel with its pages.
 * BuildLookGrp is handed to NewGame to add a look group 10 m ahead of the player, the panel's page
 * and the cursor icons, and it keeps references in fields that the tests then assert on. Play
 * shares the opening post and closes the phone, so each test starts with the player in control.
 * Each test feeds axes, mouse buttons and keys, advances frames, and ends by checking that no
 * errors were logged.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Walking and looking, interaction prompts and the cursor, looking closer.</summary>
    public class WalkLookTests : GameTest
    {
        // The test's objects: ActionGrp / (ActiveArea, PassiveArea, Look / (LookThis, Icons)), the page, cursor icons.
        private GameObject lookThis, icons, iconAnim, page, page0, page1, cursorIcons;
        /// <summary>
        /// The look object's collider; the tests read its enabled flag to see whether the outer
        /// area has switched the action on.
        /// </summary>
        private BoxCollider action;
        private IconsLook iconsLook;
        private SpriteRenderer icon;
        private TurnPage arrow;
        /// <summary>
        /// Attached by BuildLookGrp to the look panel's close button and to the phone's close
        /// button, so the tests can send pointer enter and exit to them and watch the cursor turn
        /// into a hand.
        /// </summary>
        private ToPointer closePointer, phonePointer;
        private Button closeButton;

        /// <summary>A new game, the third opening post shared, the phone closed: the player has control.</summary>
        private Scenes.GameScene Play()
        {
            // NewGame is handed BuildLookGrp to add the test's objects, and that fills the fields
            // above.
            Scenes.GameScene g = NewGame(BuildLookGrp);
            g.shareButton.onClick.Invoke();
            // Both conditions are awaited, up to 10 seconds, before the phone is closed.
            Assert.True(UnityHost.RunUntil(() => g.startPost03.posted && !Player.Posting, 10));
            g.phoneCloseButton.onClick.Invoke();
            // One frame lets the close take effect before canInterract is checked.
            UnityHost.Step();
            Assert.True(Player.canInterract);
            return g;
        }

        private void BuildLookGrp(Scenes.GameScene g)
        {
            // The page Panel_Look shows: two pages, the arrow on the first turns to the second.
            page = Scenes.UIChild(g.lookPanel, "LookPage_Note");
            page0 = Scenes.UIChild(page, "Page0");
            page1 = Scenes.UIChild(page, "Page1");
            // The pages are set by field name, in order Page0 then Page1.
            Set(page.AddComponent<LookUIPagesShowHide>(), "goPages", new[] { page0, page1 });
            GameObject arrowGo = Scenes.UIChild(page0, "Arrow", 40, 40);
            Scenes.AddButton(arrowGo);
            arrow = arrowGo.AddComponent<TurnPage>();
            arrow.goOpenHand = Scenes.UIChild(arrowGo, "HandOpen", 40, 40);
            arrow.goClosedHand = Scenes.UIChild(arrowGo, "HandClosed", 40, 40);
            // A press on the arrow opens goOpenThis and closes goCloseThis, which moves from Page0
            // to Page1, as the hold test checks.
            arrow.goOpenThis = page1;
            arrow.goCloseThis = page0;
            // Page0 and the whole page start hidden; the hold test expects the page and Page0
            // shown, and Page1 hidden, once the panel opens.
            page0.SetActive(false);
            page.SetActive(false);
            // The scene's look panel must already hold a child named Button_Close.
            closeButton = g.lookPanel.transform.Find("Button_Close").GetComponent<Button>();
            closePointer = closeButton.gameObject.AddComponent<ToPointer>();
            phonePointer = g.phoneCloseButton.gameObject.AddComponent<ToPointer>();

            // 10 m ahead of the player: the outer area reaches 5 m out, the inner 1.5 m.
            GameObject root = Scenes.Root(g.roots, "LookGrp", false);
            // With the root at (0, 1, 10) and area sizes 10 and 3, the outer trigger spans z 5 to
            // 15 and the inner spans z 8.5 to 11.5. That is why the area test sees the prompt
            // appear near z 4.5 and vanish near z 8 to 8.5.
            root.transform.position = new Vector3(0, 1, 10);
            ActionGrp grp = root.AddComponent<ActionGrp>();
            // The group offers looking, not posting.
            grp.actionLook = true;
            grp.actionPost = false;
            Area(root, "ActiveArea", 10).AddComponent<ActiveArea>();
            Area(root, "PassiveArea", 3).AddComponent<PassiveArea>();

            GameObject holder = Scenes.Child(root, "Look");
            lookThis = Scenes.Child(holder, "LookThis");
            // At local height 0.7 the object sits at world (0, 1.7, 10); the look tag and the
            // PlayerRaycast layer are what the aim test relies on through Player.pPointing.
            lookThis.transform.localPosition = new Vector3(0, 0.7f, 0);
            lookThis.tag = "tag_look";
            lookThis.layer = LayerMask.NameToLayer("PlayerRaycast");
            action = lookThis.AddComponent<BoxCollider>();
            action.size = new Vector3(0.5f, 0.5f, 0.5f);
            lookThis.AddComponent<MeshRenderer>();
            // The page given here is what panelLook.CurrentlyLooking reports after a finished
            // hold.
            lookThis.AddComponent<LookCloser>().goLookThis = page;

            icons = Scenes.Child(holder, "Icons");
            icon = Scenes.Child(icons, "Icon").AddComponent<SpriteRenderer>();
            iconAnim = Scenes.Child(icons, "HoldAnim");
            iconAnim.AddComponent<Animator>();
            iconsLook = icons.AddComponent<IconsLook>();
            iconsLook.Icon = icon.gameObject;
            iconsLook.IconAnim = iconAnim;

            // The group switches these two: the tests see the collider and the icons come on in
            // the outer area and go off in the inner one.
            grp.goAction = lookThis;
            grp.goIcons = icons;

            // CursorIcons: children 0 and 1 stay shown, the rest and "HoldDown" start hidden.
            cursorIcons = Scenes.UIChild(g.canvas, "CursorIcons");
            // Creation order gives Dot index 0 and Hand index 1, the two children the comment
            // above keeps shown.
            foreach (string n in new[] { "Dot", "Hand", "Look", "HoldDown" }) Scenes.AddImage(Scenes.UIChild(cursorIcons, n), Color.white);
            cursorIcons.transform.Find("HoldDown").gameObject.AddComponent<Animator>();
            // Look starts inactive here, yet after Play the area test expects it active with its
            // Image disabled.
            cursorIcons.transform.Find("Look").gameObject.SetActive(false);
            cursorIcons.AddComponent<CursorIcons>();
        }

        /// <summary>
        /// Adds a trigger box centred on the group, size by size across the ground and 4 high; the
        /// returned object gets the area component from the caller.
        /// </summary>
        private static GameObject Area(GameObject grp, string name, float size)
        {
            GameObject area = Scenes.Child(grp, name);
            BoxCollider box = area.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(size, 4, size);
            area.AddComponent<MeshRenderer>();
            return area;
        }

        /// <summary>The footstep clips started in the next seconds.</summary>
        private static List<string> Steps(Scenes.GameScene g, float seconds)
        {
            AudioSource source = g.player.GetComponent<AudioSource>();
            List<string> clips = new List<string>();
            // A clip is counted only when the source goes from silent to playing, so a clip still
            // playing from earlier is not counted twice.
            bool was = source.isPlaying;
            // Runs seconds × 60 host steps, treating a step as a sixtieth of a second: 2 seconds
            // is 120 steps.
            for (int i = 0; i < seconds * 60; i++)
            {
                UnityHost.Step();
                if (source.isPlaying && !was) clips.Add(source.clip.name);
                was = source.isPlaying;
            }
            return clips;
        }

        private static DepthOfField Blur(Scenes.GameScene g)
        {
            // The DepthOfField override of the PostProcessPhone volume stands for the close-look
            // blur; the tests read its active flag.
            g.gameSystem.transform.Find("PostProcessPhone").GetComponent<Volume>().profile.TryGet(out DepthOfField dof);
            return dof;
        }

        [Fact]
        public void AxesWalkTheWayThePlayerFacesTurnAndStep()
        {
            Scenes.GameScene g = Play();
            Transform p = g.player.transform;
            UnityHost.SetAxis("Vertical", 1);
            List<string> steps = Steps(g, 2);
            // 4.2 m in 2 s gives the walk speed of 2.1 a second that the later checks reuse.
            Assert.Equal(4.2f, p.position.z, 2);
            // At about 2 m a step, 4.2 m gives 3 to 5 step sounds, all from the grass set.
            Assert.InRange(steps.Count, 3, 5);
            Assert.All(steps, c => Assert.StartsWith("step_grass_", c));

            UnityHost.SetAxis("Vertical", 0);
            // Mouse X 45 held for one frame gives 90°, so one mouse unit turns the player 2° a
            // frame; WorldEventsTests.Turn relies on the same ratio.
            UnityHost.SetAxis("Mouse X", 45);
            UnityHost.Step();
            UnityHost.SetAxis("Mouse X", 0);
            Assert.Equal(90, p.eulerAngles.y, 2);

            UnityHost.SetAxis("Vertical", 1);
            UnityHost.RunSeconds(1);
            // Facing +x after the turn, 1 s forward adds 2.1 to x and leaves z at 4.2.
            Assert.Equal(new Vector3(2.1f, 1, 4.2f), p.position);
            UnityHost.SetAxis("Vertical", 0);
            // Horizontal −1 while facing +x moves toward +z: z goes from 4.2 to 6.3.
            UnityHost.SetAxis("Horizontal", -1);
            UnityHost.RunSeconds(1);
            Assert.Equal(new Vector3(2.1f, 1, 6.3f), p.position);
            Assert.Empty(errors);
        }

        [Fact]
        public void TiltStopsAt75SlowWalkHasNoStepsLockedCameraNothing()
        {
            Scenes.GameScene g = Play();
            Transform p = g.player.transform;
            // Thirty frames of Mouse Y 10 reach the limit; localEulerAngles report the −75 tilt as
            // 285.
            UnityHost.SetAxis("Mouse Y", 10);
            UnityHost.RunSeconds(0.5f);
            Assert.Equal(285, g.lookY.transform.localEulerAngles.x, 2);
            UnityHost.SetAxis("Mouse Y", -10);
            UnityHost.RunSeconds(0.5f);
            // Pushing the other way stores rotY −75 while the angle reads 75, so rotY runs
            // opposite to the x angle.
            Assert.Equal(-75, g.lookY.rotY);
            Assert.Equal(75, g.lookY.transform.localEulerAngles.x, 2);
            // 0.9 x 2.1 = 1.89 a second, under the 2 a step needs.
            UnityHost.SetAxis("Vertical", 0.9f);
            Assert.Empty(Steps(g, 1));
            Assert.Equal(1.89f, p.position.z, 2);

            // The phone locks the camera.
            UnityHost.Press(KeyCode.Tab);
            Assert.True(GameController.phoneOpen);
            UnityHost.SetAxis("Vertical", 1);
            UnityHost.SetAxis("Mouse X", 1);
            UnityHost.SetAxis("Mouse Y", 1);
            Vector3 at = p.position;
            // With the phone open, all three held axes are ignored: no steps, no movement, yaw
            // still 0 and rotY still −75.
            Assert.Empty(Steps(g, 1));
            Assert.Equal(at, p.position);
            Assert.Equal(0, p.eulerAngles.y, 2);
            Assert.Equal(-75, g.lookY.rotY);

            g.phoneCloseButton.onClick.Invoke();
            // Closing the phone lets the still-held axes act over the 60 frames of Steps: yaw 60 ×
            // 1 × 2 = 120°, and rotY −75 + 120 = 45, inside the ±75 limit.
            Assert.NotEmpty(Steps(g, 1));
            Assert.NotEqual(at, p.position);
            Assert.Equal(120, p.eulerAngles.y, 1);
            Assert.Equal(45, g.lookY.rotY);
            Assert.Empty(errors);
        }

        [Fact]
        public void AreasShowThePromptAimShowsHoldProgressCursorFollows()
        {
            Scenes.GameScene g = Play();
            Transform p = g.player.transform;
            // From the origin the player is outside the outer box, so the prompt and the collider
            // are off.
            Assert.False(icons.activeSelf || action.enabled);
            Transform ci = cursorIcons.transform;
            Assert.True(ci.Find("Hand").GetComponent<Image>().enabled && ci.Find("Look").gameObject.activeSelf);
            Assert.False(ci.Find("Look").GetComponent<Image>().enabled || ci.Find("HoldDown").GetComponent<Image>().enabled);

            // Into the outer area: the action collider on, the icon pops in.
            UnityHost.SetAxis("Vertical", 1);
            // At 2.1 a second the prompt shows within 3 s, at z 4.5 to 4.6, just short of the
            // outer box's face at z 5.
            Assert.True(UnityHost.RunUntil(() => icons.activeSelf, 3));
            UnityHost.SetAxis("Vertical", 0);
            Assert.InRange(p.position.z, 4.5f, 4.6f);
            Assert.True(action.enabled);
            // After 0.3 s the pop-in has settled to scale one.
            UnityHost.RunSeconds(0.3f);
            Assert.Equal(Vector3.one, icon.transform.localScale);

            // Aimed at: full alpha, scaled up; holding shows the progress, releasing hides it.
            Assert.Same(lookThis, Player.pPointing);
            Assert.Equal(1f, icon.color.a);
            // The icons scale by their distance from the camera × 0.07, so a distance of 5 gives
            // 0.35.
            Assert.Equal((g.mainCamera.transform.position - icons.transform.position).magnitude * 0.07f, icons.transform.localScale.x, 3);
            UnityHost.MouseDown(0);
            // Half a second of holding puts the hold animation halfway, at normalizedTime 0.5.
            UnityHost.RunSeconds(0.5f);
            Assert.True(iconAnim.activeSelf);
            Animator anim = iconAnim.GetComponent<Animator>();
            Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.PostHoldIcon"));
            Assert.Equal(0.5f, anim.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
            UnityHost.MouseUp(0);
            UnityHost.Step();
            Assert.False(iconAnim.activeSelf || g.lookPanel.activeSelf);
            // Releasing early resets the hold start time to 0, and the panel stays shut.
            Assert.Equal(0f, Player.holdKeyDownStartTime);

            // The inner area hides the prompt and the collider; leaving it brings both back.
            UnityHost.SetAxis("Vertical", 1);
            // Further in, the inner box, from z 8.5, hides the prompt, and the aim is cleared
            // along with the collider.
            Assert.True(UnityHost.RunUntil(() => !icons.activeSelf, 3));
            Assert.InRange(p.position.z, 8f, 8.5f);
            Assert.False(action.enabled);
            Assert.Null(Player.pPointing);
            // Backing out, the prompt returns on leaving the inner box and goes again on leaving
            // the outer one, near z 4.2 to 4.5.
            UnityHost.SetAxis("Vertical", -1);
            Assert.True(UnityHost.RunUntil(() => icons.activeSelf, 1));
            Assert.True(action.enabled);
            Assert.True(UnityHost.RunUntil(() => !icons.activeSelf, 3));
            Assert.InRange(p.position.z, 4.2f, 4.5f);
            Assert.False(action.enabled);

            // The cursor follows the mouse; it shows with the phone, as a hand over a ToPointer button.
            UnityHost.SetMousePosition(new Vector3(300, 200, 0));
            UnityHost.Step();
            // The cursor tracks the mouse position even while its image is hidden during walking.
            Assert.Equal(new Vector3(300, 200, 0), g.cursorUI.transform.position);
            Assert.False(g.cursorUI.img.enabled);
            UnityHost.Press(KeyCode.Tab);
            UnityHost.Step();
            Assert.True(g.cursorUI.img.enabled);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            // Over a ToPointer the image gives way to _point, the hand, and comes back on exit;
            // null event data is enough for these handlers.
            phonePointer.OnPointerEnter(null);
            Assert.True(!g.cursorUI.img.enabled && g.cursorUI._point.activeSelf);
            phonePointer.OnPointerExit(null);
            Assert.True(g.cursorUI.img.enabled && !g.cursorUI._point.activeSelf);
            g.phoneCloseButton.onClick.Invoke();
            Assert.False(g.cursorUI.img.enabled);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.Empty(errors);
        }

        [Fact]
        public void HoldOnLookObjectOpensItsPageTurnAndClose()
        {
            Scenes.GameScene g = Play();
            // At z 6 the player is inside the outer box but short of the inner one, 4 m from the
            // object; 0.3 s lets the aim settle.
            g.player.transform.position = new Vector3(0, 1, 6);
            UnityHost.RunSeconds(0.3f);
            Assert.Same(lookThis, Player.pPointing);

            UnityHost.MouseDown(0);
            // The hold needs more than 0.9 s and at most 1.1 s to open the panel.
            UnityHost.RunSeconds(0.9f);
            Assert.False(g.lookPanel.activeSelf);
            Assert.True(UnityHost.RunUntil(() => g.lookPanel.activeSelf, 0.2f));
            Assert.Same(page, g.panelLook.CurrentlyLooking);
            Assert.True(page.activeSelf && page0.activeSelf && !page1.activeSelf);
            Assert.True(Blur(g).active && g.gameController.lookingCloser);
            // While looking closer, interaction, both look axes and movement are all off, and the
            // cursor is freed.
            Assert.False(Player.canInterract || g.lookX.enabled || g.lookY.enabled || g.playerScript.move);
            Assert.True(g.cursorUI.img.enabled);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            UnityHost.MouseUp(0);
            // After release the prompt goes away within 1.4 s.
            Assert.True(UnityHost.RunUntil(() => !icons.activeSelf, 1.4f));

            // The arrow: a hand over it, the page turns with its sound on press.
            arrow.OnPointerEnter(null);
            Assert.True(g.cursorUI._point.activeSelf);
            arrow.OnPointerDown(null);
            Assert.True(g.audioManager.transform.Find("TurnPage").GetComponent<AudioSource>().isPlaying);
            // Pressing the arrow swaps Page0 for Page1 and plays the TurnPage sound.
            Assert.True(page1.activeSelf && !page0.activeSelf);
            Assert.True(g.cursorUI.img.enabled && !g.cursorUI._point.activeSelf);

            closePointer.OnPointerEnter(null);
            Assert.True(g.cursorUI._point.activeSelf);
            // A click: pointer up, then the button's onClick.
            closePointer.OnPointerUp(null);
            closeButton.onClick.Invoke();
            Assert.Null(g.panelLook.CurrentlyLooking);
            // Closing undoes every step of the look: the panel, the page, the blur and the
            // looking-closer flag.
            Assert.False(g.lookPanel.activeSelf || page.activeSelf || Blur(g).active || g.gameController.lookingCloser);
            Assert.True(Player.canInterract && g.lookX.enabled && g.lookY.enabled && g.playerScript.move);
            Assert.False(g.cursorUI.img.enabled || g.cursorUI._point.activeSelf);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

            // The prompt comes back while the player still stands in the area.
            Assert.True(UnityHost.RunUntil(() => icons.activeSelf, 0.7f));
            Assert.False(iconsLook.LookingNow);
            Assert.Empty(errors);
        }

        [Fact]
        public void EarlyReleaseRestartsHoldPhoneOverALookKeepsIt()
        {
            Scenes.GameScene g = Play();
            g.player.transform.position = new Vector3(0, 1, 6);
            UnityHost.RunSeconds(0.3f);
            // Two 0.7 s holds, 1.4 s in all, open nothing, so each press starts its hold time
            // again.
            for (int i = 0; i < 2; i++)
            {
                UnityHost.MouseDown(0);
                UnityHost.RunSeconds(0.7f);
                UnityHost.MouseUp(0);
                UnityHost.Step();
            }
            Assert.False(g.lookPanel.activeSelf);

            UnityHost.MouseDown(0);
            // A fresh hold then opens the panel within 1.1 s.
            Assert.True(UnityHost.RunUntil(() => g.lookPanel.activeSelf, 1.1f));
            UnityHost.MouseUp(0);
            // The finished hold, not the early releases, hides the prompt.
            Assert.True(UnityHost.RunUntil(() => !icons.activeSelf, 1.4f));

            // The phone over the look: its buttons are off, and closing the phone keeps the look.
            UnityHost.Press(KeyCode.Tab);
            UnityHost.Step();
            Assert.True(GameController.phoneOpen);
            // With the phone over the look, the panel's buttons cannot be used and the arrow's
            // open hand is hidden.
            Assert.False(closeButton.interactable || arrow.GetComponent<Button>().interactable || arrow.goOpenHand.activeSelf);
            closePointer.OnPointerEnter(null);
            // Hovering the close button while the phone is open does not bring up the hand.
            Assert.False(g.cursorUI._point.activeSelf);
            g.phoneCloseButton.onClick.Invoke();
            UnityHost.Step();
            // Closing the phone leaves the look open, with the blur on and the player still held.
            Assert.True(g.lookPanel.activeSelf && Blur(g).active);
            Assert.False(Player.canInterract || g.playerScript.move);
            Assert.True(closeButton.interactable && arrow.goOpenHand.activeSelf);

            closeButton.onClick.Invoke();
            // Only the panel's own close button hands control back.
            Assert.True(Player.canInterract);
            Assert.Empty(errors);
        }
    }
}
