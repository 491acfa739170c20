/*
 * Builds keys, key pickups and doors into the game scene through NewGame's extend hook, then
 * drives the player with the host's axes and mouse to pick up keys, unlock doors and pull them
 * open. MakeKey, KeyPickup and MakeDoor are internal and static, so other test classes can build
 * the same objects. Prompts adds the ActionGrp and ActiveArea that switch a pickup's or door's
 * icons. Each test calls Play, which takes the player from the opening to z 3.5 facing ahead. The
 * test then aims with Move and acts with Hold or Drag, reading Player.pPointing for what the aim
 * is on.
 */
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.UnityHost;

namespace Game.Tests
{
    /// <summary>
    /// Picking up keys, unlocking and pulling doors, by the player's aim and mouse. The test
    /// objects stand ahead (+z, eye height 1.7) past the scene's own key 1; the player walks up
    /// to them.
    /// </summary>
    public class KeysDoorsTests : GameTest
    {
        #region Building

        internal static Key MakeKey(string name, int id)
        {
            Key key = ScriptableObject.CreateInstance<Key>();
            // The asset name and itemName are the same, so the name that the plot steps record is
            // the key's name.
            key.name = key.itemName = name;
            key.itemId = id;
            key.icon = Scenes.MakeSprite(name + "_icon", 8);
            return key;
        }

        private static GameObject Aimable(GameObject parent, string name, string tag, Vector3 at, bool enabled)
        {
            GameObject go = Scenes.Child(parent, name);
            go.transform.position = at;
            // The aim box is 0.5 wide, 0.5 high and 0.1 deep, tagged with the kind of action;
            // enabled decides whether it can be aimed at from the start.
            Scenes.Aimable(go, tag, enabled).size = new Vector3(0.5f, 0.5f, 0.1f);
            return go;
        }

        /// <summary>Makes grp a prompt group: ActionGrp, ActiveArea (child 0) around the spot walked to.</summary>
        private static ActionGrp Prompts(GameObject grp, GameObject action, GameObject icons)
        {
            GameObject area = Scenes.Child(grp, "ActiveArea");
            area.transform.SetSiblingIndex(0);
            area.transform.position = new Vector3(0, 1, 4);
            BoxCollider box = area.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // Centred at (0, 1, 4) with size 6 by 4 by 4, the trigger spans x -3 to 3 and z 2 to
            // 6, so the player stopping at z 3.5 stands inside it.
            box.size = new Vector3(6, 4, 4);
            area.AddComponent<MeshRenderer>();
            area.AddComponent<ActiveArea>();
            ActionGrp actionGrp = grp.AddComponent<ActionGrp>();
            // Marked as a key or door group rather than a post action; the action object and the
            // icons are what it works with.
            actionGrp.actionPost = false;
            actionGrp.goAction = action;
            actionGrp.goIcons = icons;
            return actionGrp;
        }

        /// <summary>A pickup as ColKey removes it: group (its grandparent), holder, key, pick icon.</summary>
        internal static ColKey KeyPickup(GameObject parent, Key key, float z, bool prompts)
        {
            GameObject grp = Scenes.Child(parent, "grp" + key.name);
            // The hierarchy is group, then holder, then pick, so the pick's grandparent is the
            // group, which the first key test expects to be destroyed along with the pickup.
            GameObject holder = Scenes.Child(grp, "Pick");
            // The pick sits at eye height, 1.7, so the level aim of a player facing ahead hits it.
            GameObject pick = Aimable(holder, key.name, "tag_key", new Vector3(0, 1.7f, z), true);
            ColKey colKey = pick.AddComponent<ColKey>();
            colKey.keyClass = key;
            colKey.objectName = pick;
            // World pickups use id 1, and the look-page key uses 2.
            colKey.objectId = 1;
            if (prompts)
            {
                IconsPick icons = Scenes.Child(holder, "Icons").AddComponent<IconsPick>();
                icons.Icon = Scenes.Child(icons.gameObject, "Icon");
                icons.Icon.AddComponent<SpriteRenderer>();
                icons.IconAnim = Scenes.Child(icons.gameObject, "IconAnim");
                icons.IconAnim.AddComponent<Animator>();
                Prompts(grp, pick, icons.gameObject);
            }
            return colKey;
        }

        /// <summary>
        /// A door at (x, z): leaf (child 0, animator), wall (child 1), the lock at eye height with
        /// the handle just behind it, the key in the lock; with prompts its grpAction and IconsDoor.
        /// </summary>
        internal static Door MakeDoor(GameObject parent, string name, int id, float x, float z, Key key, bool unlocked, bool prompts)
        {
            GameObject go = Scenes.Child(parent, name);
            // The lock and handle are placed at world x 0, whatever x the door has, so a door at x
            // 0.9 has them at local x -0.9.
            go.transform.position = new Vector3(x, 0, z);
            Door door = go.AddComponent<Door>();
            door.doorId = id;
            door.doorOpen = unlocked;
            door.keyClass = key;
            // Leaf is child 0 and Wall is child 1; door 7's test expects its lock to end up under
            // child 1.
            door.goDoor = Scenes.Child(go, "Leaf");
            door.goDoor.AddComponent<Animator>().enabled = false;
            Scenes.Child(go, "Wall");
            // The lock's aim box is on only while the door is locked, and the handle's only while
            // it is unlocked. The handle sits 0.15 behind the lock, so a locked door is aimed at
            // through its lock.
            door.goLock = Aimable(go, "Lock", "tag_lock", new Vector3(0, 1.7f, z), !unlocked);
            door.goLock.AddComponent<Animator>();
            door.goHandle = Aimable(go, "Handle", "tag_handle", new Vector3(0, 1.7f, z + 0.15f), unlocked);
            door.goKey = Scenes.Child(go, "KeyInLock");
            if (prompts)
            {
                IconsDoor icons = Scenes.Child(go, "Icons").AddComponent<IconsDoor>();
                icons.Icon = Scenes.Child(icons.gameObject, "Icon");
                icons.Icon.AddComponent<SpriteRenderer>();
                Set(icons, "goArrowIcon", Scenes.Child(Scenes.Child(icons.gameObject, "Arrows"), "Arrow"));
                foreach (string sprite in new[] { "handOpenIcon", "handClosedIcon", "keyIcon" })
                {
                    // Each sprite is named after its field, so a test can tell which one shows by
                    // the sprite's name.
                    Set(icons, sprite, Scenes.MakeSprite(sprite, 8));
                }
                Set(icons, "door", door);
                // grpAction starts with the lock as its action; after unlocking, the shed door
                // test expects the handle there.
                ActionGrp actionGrp = Prompts(Scenes.Child(go, "grpAction"), door.goLock, icons.gameObject);
                actionGrp.actionDoor = true;
                Set(icons, "actionGrp", actionGrp);
            }
            return door;
        }

        #endregion

        #region Player input

        /// <summary>Shares the third opening post, closes the phone and walks ahead to z 3.5.</summary>
        private static void Play(Scenes.GameScene g)
        {
            g.shareButton.onClick.Invoke();
            // Waits for the post to be posted and its typing to end, then half a second before the
            // phone is closed.
            Assert.True(RunUntil(() => g.startPost03.posted && !g.dialogCtrl.typing, 20));
            RunSeconds(0.5f);
            g.phoneCloseButton.onClick.Invoke();
            Step();
            // The player can act once the phone is closed and a frame has run.
            Assert.True(Player.canInterract);
            SetAxis("Vertical", 1);
            // Walks ahead until z 3.5, inside every test's ActiveArea, then gives half a second
            // with no input before the test aims.
            Assert.True(RunUntil(() => g.player.transform.position.z >= 3.5f, 5));
            SetAxis("Vertical", 0);
            RunSeconds(0.5f);
        }

        private static void Hold(float seconds)
        {
            MouseDown(0);
            RunSeconds(seconds);
            MouseUp(0);
            // The 0.1 seconds after release let the release be read before the next action.
            RunSeconds(0.1f);
        }

        /// <summary>Moves the mouse on the axis for some frames.</summary>
        private static void Move(string axis, float value, int frames = 1)
        {
            SetAxis(axis, value);
            // The axis is held for frames times the host's frame length, so about that many frames
            // read the movement; it is then zeroed and one frame is stepped, so later frames read
            // none.
            RunSeconds(frames * frameLength);
            SetAxis(axis, 0);
            Step();
        }

        /// <summary>Presses the button, moves the mouse on the axis, releases.</summary>
        private static void Drag(string axis, float value, int frames = 1)
        {
            MouseDown(0);
            // One frame with the button down and no movement, so the press is seen before the drag
            // starts.
            Step();
            Move(axis, value, frames);
            MouseUp(0);
            Step();
        }

        private static AudioSource DoorSound(Scenes.GameScene g)
        {
            return g.audioManager.transform.Find("DoorOpen").GetComponent<AudioSource>();
        }

        private static Image Slot(Scenes.GameScene g, int i)
        {
            // Slot i is the inventory panel's child i; its Image child shows the key's icon, white
            // when filled and clear when empty.
            return g.inventoryPanel.transform.GetChild(i).Find("Image").GetComponent<Image>();
        }

        #endregion

        [Fact]
        public void HoldingTheMouseOnAWorldKeyPutsItInTheInventory()
        {
            Key key = MakeKey("KeyShed", 2);
            ColKey colKey = null;
            GameObject after = null;
            var g = NewGame(s =>
            {
                GameObject root = Scenes.Root(s.roots, "TestKeys", false);
                colKey = KeyPickup(root, key, 8, true);
                after = Scenes.Child(root, "AfterKey");
                after.SetActive(false);
                Set(colKey, "_goToActivate", after);
            });
            GameObject group = colKey.transform.parent.parent.gameObject;
            IconsPick icons = group.GetComponentInChildren<IconsPick>();
            Play(g);
            Assert.Same(colKey.gameObject, Player.pPointing);

            MouseDown(0);
            RunSeconds(0.5f);
            // Half a second in, the hold animation shows and nothing has been picked yet.
            Assert.True(icons.IconAnim.activeSelf);
            Assert.Empty(g.inventory.listKeys);
            RunSeconds(0.6f);
            MouseUp(0);
            Step();
            // After a hold of 1.1 seconds and a release, the key is in the inventory with its id.
            Assert.Equal(new[] { key }, g.inventory.listKeys);
            Assert.Equal(new[] { 2 }, g.inventory.listKeysId);
            Assert.Same(key.icon, Slot(g, 0).sprite);
            Assert.Equal(Color.white, Slot(g, 0).color);
            Assert.Equal(Color.clear, Slot(g, 1).color);
            Assert.Equal(new[] { "KeyShed" }, g.plotSteps.listKeysFound);
            // One key out of six is not all of them.
            Assert.False(g.plotSteps.AllKeysFound);
            Assert.True(g.pocketSound.GetComponent<AudioSource>().isPlaying);
            Assert.True(after.activeSelf);
            // The whole group, the pickup's grandparent, is destroyed, and Unity's equality makes
            // it compare equal to null.
            Assert.True(group == null);
            Assert.Empty(errors);
        }

        [Fact]
        public void AFoundKeyIsNotPickedAgainAndSixKeysAreAll()
        {
            // Seven keys stand straight ahead at z 7, 7.3, 7.6 and on to 8.8, each 0.3 behind the
            // one before, so removing the nearest brings the next into the aim.
            ColKey[] row = new ColKey[7];
            ColKey again = null;
            var g = NewGame(s =>
            {
                GameObject root = Scenes.Root(s.roots, "TestKeys", false);
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = KeyPickup(root, MakeKey("Key1" + i, 10 + i), 7 + 0.3f * i, false);
                }
                // The first key once more (same name), 10 degrees above the row.
                again = KeyPickup(root, MakeKey("Key10", 10), 8, false);
                // tan 10° is 0.1763. With the player at z 3.5, the key at z 8 is 4.5 ahead, so a
                // rise of 4.5 × 0.1763, about 0.79, puts it 10 degrees above eye level.
                again.transform.position = new Vector3(0, 1.7f + 4.5f * 0.1763f, 8);
            });
            Play(g);
            Hold(1.1f);
            // The first hold takes Key10, the nearest in the row.
            Assert.Equal(new[] { "Key10" }, g.plotSteps.listKeysFound);
            Move("Mouse Y", 5);
            Assert.Same(again.gameObject, Player.pPointing);
            Hold(1.5f);
            // The second Key10 has the same name as a key already found; after a long hold it is
            // still there and nothing is added.
            Assert.True(again != null && g.inventory.listKeys.Count == 1);
            Assert.Single(g.plotSteps.listKeysFound);

            Move("Mouse Y", -5);
            for (int i = 1; i < 6; i++)
            {
                Assert.Same(row[i].gameObject, Player.pPointing);
                Hold(1.1f);
            }
            // Key10 and keys 1 to 5 make six, at which point AllKeysFound turns true.
            Assert.Equal(6, g.inventory.listKeys.Count);
            Assert.True(g.plotSteps.AllKeysFound);
            Assert.Same(row[6].gameObject, Player.pPointing);
            Hold(1.5f);
            // With six keys already held, the seventh stays in the world and the count stays at
            // six.
            Assert.True(row[6] != null && g.inventory.listKeys.Count == 6);
            Assert.Empty(errors);
        }

        [Fact]
        public void HoldingThePointerOnAKeyOfALookPageCollectsIt()
        {
            Key key = MakeKey("KeyBox", 3);
            ColKeyFromCanvas button = null;
            GameObject holdAnim = null;
            var g = NewGame(s =>
            {
                // The page shows the key (ColKey 2 removes only itself); the box in the world opens it.
                GameObject page = Scenes.UIChild(s.lookPanel, "Page_KeyBox");
                holdAnim = Scenes.UIChild(page, "HoldAnim");
                holdAnim.AddComponent<Animator>();
                holdAnim.SetActive(false);
                GameObject keyButton = Scenes.UIChild(page, "Button_Key", 60, 60);
                Scenes.AddButton(keyButton);
                GameObject pick = Scenes.UIChild(keyButton, "KeyBox", 60, 60);
                ColKey colKey = pick.AddComponent<ColKey>();
                colKey.keyClass = key;
                colKey.objectName = pick;
                colKey.objectId = 2;
                button = keyButton.AddComponent<ColKeyFromCanvas>();
                Set(button, "_goAnim", holdAnim);
                Set(button, "_colKey", colKey);
                page.SetActive(false);
                // A look box at eye height straight ahead; holding on it opens the page through
                // LookCloser.
                GameObject box = Aimable(Scenes.Root(s.roots, "TestLook", false), "Box", "tag_look", new Vector3(0, 1.7f, 8), true);
                box.AddComponent<MeshRenderer>();
                box.AddComponent<LookCloser>().goLookThis = page;
            });
            Play(g);
            Hold(1.1f);
            Assert.True(button.gameObject.activeInHierarchy);
            RunSeconds(1);
            // The key button becomes interactable a moment after the page shows.
            Assert.True(button.GetComponent<Button>().interactable);

            PointerEventData pointer = new PointerEventData();
            button.OnPointerEnter(pointer);
            // Entering the button hides the world cursor image, which shows again once the key is
            // taken.
            Assert.False(g.cursorUI.img.enabled);
            // A short press fills the hold animation part way and collects nothing.
            MouseDown(0);
            // The button's pointer handlers are called directly, alongside the host's mouse state,
            // so both agree that the button is held.
            button.OnPointerDown(pointer);
            RunSeconds(0.5f);
            Assert.True(holdAnim.activeSelf);
            MouseUp(0);
            button.OnPointerUp(pointer);
            RunSeconds(0.2f);
            Assert.False(holdAnim.activeSelf);
            Assert.Empty(g.inventory.listKeys);

            MouseDown(0);
            button.OnPointerDown(pointer);
            RunSeconds(1.2f);
            // Held for 1.2 seconds, the key is collected while the button is still pressed; the
            // button is destroyed and the cursor image comes back.
            Assert.Equal(new[] { key }, g.inventory.listKeys);
            Assert.Equal(new[] { "KeyBox" }, g.plotSteps.listKeysFound);
            Assert.True(button == null && g.cursorUI.img.enabled);
            MouseUp(0);
            Step();
            Assert.Empty(errors);
        }

        [Fact]
        public void OnlyTheMatchingKeyUnlocksTheDoorAndPullingTheHandleOpensIt()
        {
            Key key = MakeKey("KeyShed", 2);
            Door door = null;
            GameObject inside = null;
            var g = NewGame(s =>
            {
                GameObject root = Scenes.Root(s.roots, "TestDoors", false);
                // KeyBarn, id 3, lies nearest and straight ahead at z 7.5, in front of the shed
                // door's lock at z 8.
                KeyPickup(root, MakeKey("KeyBarn", 3), 7.5f, false);
                // The door's own key lies 10 degrees above the other one.
                KeyPickup(root, key, 8, true).transform.position = new Vector3(0, 1.7f + 4.5f * 0.1763f, 8);
                door = MakeDoor(s.openingItems, "DoorShed", 2, 0, 8, key, false, true);
                inside = door.goActivateWhenOpened = Scenes.Child(root, "ShedInside");
                inside.SetActive(false);
            });
            GameObject leaf = door.goDoor;
            IconsDoor icons = door.GetComponentInChildren<IconsDoor>();
            ActionGrp actionGrp = door.transform.Find("grpAction").GetComponent<ActionGrp>();
            Play(g);
            Hold(1.1f);
            Assert.Equal(new[] { 3 }, g.inventory.listKeysId);
            // With only the wrong key held, the door's icon stays off and the aim falls on the
            // lock.
            Assert.False(icons.Icon.activeSelf);
            Assert.Same(door.goLock, Player.pPointing);
            Hold(0.1f);
            RunSeconds(2);
            // Trying the wrong key changes nothing: two seconds later the door is still shut, no
            // key shows in the lock, the handle can't be aimed at, and the inventory still holds
            // id 3.
            Assert.False(door.doorOpen || door.goKey.activeSelf || door.goHandle.GetComponent<BoxCollider>().enabled);
            Assert.Empty(g.saveLoadObjs.doorsUnlocked);
            Assert.Equal(new[] { 3 }, g.inventory.listKeysId);

            Move("Mouse Y", 5);
            Hold(1.1f);
            // Looking 10 degrees up picks up the shed key, id 2, which comes second in the list.
            Assert.Equal(new[] { 3, 2 }, g.inventory.listKeysId);
            Move("Mouse Y", -5);
            Assert.Same(door.goLock, Player.pPointing);
            Hold(0.1f);
            // A short hold on the lock with the right key records the door as unlocked at once.
            Assert.Equal(new[] { "DoorShed" }, g.saveLoadObjs.doorsUnlocked);
            Assert.True(g.pocketSound.GetComponent<AudioSource>().isPlaying);
            RunSeconds(0.8f);
            Assert.True(door.goKey.activeSelf && door.goLock.GetComponent<Animator>().enabled);
            Assert.Equal("door_key", DoorSound(g).clip.name);
            Assert.True(DoorSound(g).isPlaying);
            // The used key leaves the inventory, so only id 3 is left and slot 1 is clear.
            Assert.Equal(new[] { 3 }, g.inventory.listKeysId);
            Assert.Equal(Color.clear, Slot(g, 1).color);
            RunSeconds(0.7f);
            // After 1.5 seconds in all, the handle can be aimed at, the door icon shows the open
            // hand, and the action group points at the handle.
            Assert.True(door.goHandle.GetComponent<BoxCollider>().enabled);
            Assert.Equal("handOpenIcon", icons.srIcon.sprite.name);
            Assert.Same(door.goHandle, actionGrp.goAction);

            Assert.Same(door.goHandle, Player.pPointing);
            // Dragging over a few frames: the door opens at the first and its squeak plays on.
            Drag("Mouse X", 0.2f, 6);
            Assert.Equal(new[] { "DoorShed" }, g.saveLoadObjs.doorOpen);
            Assert.True(inside.activeSelf && leaf.GetComponent<Animator>().enabled);
            Assert.StartsWith("door_squeak", DoorSound(g).clip.name);
            // After six frames the clip time is past 0.09 seconds, which shows the squeak was not
            // restarted on each frame of the drag.
            Assert.True(DoorSound(g).time > 0.09f);
            RunSeconds(1.1f);
            Assert.False(door.goHandle.GetComponent<BoxCollider>().enabled);
            Assert.Equal("Untagged", door.goHandle.tag);
            // About a second after opening, the handle is no longer aimable or tagged, and the
            // action group and icons are destroyed; four seconds later the Door itself is gone and
            // the leaf's animator has stopped.
            Assert.True(actionGrp == null && icons == null);
            RunSeconds(4);
            Assert.True(door == null);
            Assert.False(leaf.GetComponent<Animator>().enabled);
            Assert.Empty(errors);
        }

        [Fact]
        public void EachDoorOpensOnlyWhenPulledItsWay()
        {
            // Door id, mouse axis, the way that pulls it; unlocked, the handles one behind the other.
            var ways = new (int id, string axis, float sign)[]
            {
                (2, "Mouse X", 1), (6, "Mouse X", -1), (3, "Mouse Y", 1), (5, "Mouse Y", -1), (4, "Mouse Y", -1)
            };
            Door[] doors = new Door[ways.Length];
            var g = NewGame(s =>
            {
                for (int i = 0; i < ways.Length; i++)
                {
                    // With these values the handles stand at z 8, 8.4, 8.8, 9.2 and 9.6, all at
                    // eye height; the doors are unlocked, so only their handles can be aimed at.
                    doors[i] = MakeDoor(s.openingItems, "Door0" + ways[i].id, ways[i].id, 0, 8 + 0.4f * i, null, true, false);
                }
            });
            Play(g);
            for (int i = 0; i < ways.Length; i++)
            {
                Assert.Same(doors[i].goHandle, Player.pPointing);
                // Half a unit the wrong way comes first: the door must not be pulled, and doorOpen
                // must still hold only the i doors opened before.
                Drag(ways[i].axis, -0.5f * ways[i].sign);
                Step();
                Assert.False(doors[i].pulled, "door " + ways[i].id + " opened the other way");
                Assert.Equal(i, g.saveLoadObjs.doorOpen.Count);
                // Then the right way opens the door and appends its name, so doorOpen keeps the
                // order of opening.
                Drag(ways[i].axis, 0.5f * ways[i].sign);
                Assert.Equal(doors[i].name, g.saveLoadObjs.doorOpen[i]);
                // In 1.1 seconds the opened handle's aim box switches off, which brings the next
                // handle behind it into the aim.
                RunSeconds(1.1f);
            }
            Assert.Empty(errors);
        }

        [Fact]
        public void Door7BarSlidesLeftAndThenTheDoorOpens()
        {
            Door door = null;
            var g = NewGame(s =>
            {
                // The bar (the lock) at local x -0.9, ahead of the player; it slides to -1.27.
                door = MakeDoor(s.openingItems, "Door07", 7, 0.9f, 8, null, false, true);
            });
            IconsDoor icons = door.GetComponentInChildren<IconsDoor>();
            Play(g);
            Assert.Same(door.goLock, Player.pPointing);
            Drag("Mouse X", 0.5f);
            RunSeconds(0.5f);
            Assert.False(door.moveLockOpen);
            // Dragging right does nothing, and the bar stays at local x -0.9.
            Assert.Equal(-0.9f, door.goLock.transform.localPosition.x, 3);

            // Six frames of a small drag to the left slide the bar open with the drawer sound; the
            // door then opens within the limit, and the bar rests at local x -1.27 under the wall,
            // child 1.
            Drag("Mouse X", -0.2f, 6);
            Assert.True(door.moveLockOpen);
            Assert.Equal("door_drawer", DoorSound(g).clip.name);
            Assert.True(RunUntil(() => door.doorOpen, 3));
            Assert.Equal(-1.27f, door.goLock.transform.localPosition.x, 3);
            Assert.Same(door.transform.GetChild(1), door.goLock.transform.parent);
            RunSeconds(0.6f);
            // Once the door is open, the bar can no longer be aimed at, but the handle can.
            Assert.False(door.goLock.GetComponent<BoxCollider>().enabled);
            Assert.Equal("Untagged", door.goLock.tag);
            Assert.True(door.goHandle.GetComponent<BoxCollider>().enabled);
            // The door icon goes back beside the handle, whose pull it shows now.
            Assert.True(RunUntil(() => icons.transform.parent == door.transform && icons.Icon.activeSelf, 2));

            Assert.Same(door.goHandle, Player.pPointing);
            // Door 7's handle then opens with a pull to the right, and doorOpen records it.
            Drag("Mouse X", 0.5f);
            Assert.Equal(new[] { "Door07" }, g.saveLoadObjs.doorOpen);
            Assert.Empty(errors);
        }
    }
}
