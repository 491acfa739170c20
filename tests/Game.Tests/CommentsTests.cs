using System;
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Comments, answers and likes on a post the player has published.</summary>
    public class CommentsTests : GameTest
    {
        /// <summary>The opening posts' comments stay unseen on the badge: their threads are never opened.</summary>
        private const int Opening = 3;

        /// <summary>
        /// Set inside the setup callback and read later by Publish.
        /// </summary>
        private PostComposite extra;

        /// <summary>A new game with one more composer, for the post pId, among the posts kept active.</summary>
        private Scenes.GameScene NewGameWith(string pId, Action<Scenes.GameScene> more = null)
        {
            return NewGame(s =>
            {
                GameObject holder = Scenes.Child(s.posts, "Extra");
                extra = Scenes.Child(holder, "PostComp").AddComponent<PostComposite>();
                extra.post = Scenes.MakePost(pId);
                // Replaces the kept list so the extra composer's holder stays active alongside the
                // three opening posts.
                Set(s.checkIfDemo, "_goKeepActive", new[]
                {
                    s.startPost01.transform.parent.gameObject,
                    s.startPost02.transform.parent.gameObject,
                    s.startPost03.transform.parent.gameObject,
                    holder
                });
                if (more != null) more(s);
            });
        }

        /// <summary>Shares the opening's third post, then composes and shares the extra post; returns its thread.</summary>
        private Transform Publish(Scenes.GameScene g)
        {
            // The first share publishes the opening's third post and the second publishes the
            // extra one; each waits for the previous posting to end.
            g.shareButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => !Player.Posting, 5));
            g.gameController.CompositePostViaScript(extra);
            Assert.True(UnityHost.RunUntil(() => GameController.phoneOpen && Player.Posting && !g.dialogCtrl.typing, 20));
            g.shareButton.onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => !Player.Posting, 5));
            return g.panelPostComm.transform.Find("c" + extra.post.name);
        }

        private static ShowComment Comment(Transform thread, string code)
        {
            // The thread is named "c" plus the post name, so for thread "cpost01_01" and code
            // "C1_1_0_0" this finds "post01_01_C1_1_0_0".
            return thread.Find(thread.name.Substring(1) + "_" + code).GetComponent<ShowComment>();
        }

        private static int Badge(Scenes.GameScene g)
        {
            return int.Parse(g.noticeImg.transform.Find("Number").GetComponent<TextMeshProUGUI>().text);
        }

        private static string Text(Transform t, string path)
        {
            return t.Find(path).GetComponent<TextMeshProUGUI>().text;
        }

        [Fact]
        public void CommentsComeByTheirRulesNotifyAndAreSeenWhenTheThreadOpens()
        {
            GameObject trigger = null, reaction = null;
            Scenes.GameScene g = NewGameWith("post01_01", s =>
            {
                // The BOOL01 target: releases the held comment, and shows its child once that comment is seen.
                trigger = Scenes.Child(s.dialogBools[1], "P01Trigger");
                trigger.AddComponent<RelatedCommentObject>();
                trigger.AddComponent<ShowOrHideComment>();
                trigger.AddComponent<SeenCommentActivateChild>();
                reaction = Scenes.Child(trigger, "Reaction");
                reaction.SetActive(false);
                trigger.SetActive(false);
            });
            Transform thread = Publish(g);
            Transform card = g.panelPosts.transform.Find("ppost01_01");
            ShowComment now = Comment(thread, "C1_1_0_0"), wait = Comment(thread, "C1_2_0_0"), held = Comment(thread, "C1_3_0_0");
            SaveLoadObjs slo = g.saveLoadObjs;

            // Half a second is enough for the immediate comment but too soon for the wait comment.
            UnityHost.RunSeconds(0.5f);
            Assert.True(now.commAnimDone);
            Assert.False(wait.gameObject.activeSelf);
            // The three opening comments plus the one that came at once; the wait comment is still
            // held.
            Assert.Equal(Opening + 1, Badge(g));
            Assert.True(card.Find("TextComments/Img/NewCom").gameObject.activeSelf);
            Assert.Equal("1", Text(card, "TextComments"));
            // Unseen comments that have arrived sit in unseenComm and pending ones sit in
            // notComComm; the wait comment moves from the second list to the first when it comes.
            Assert.Contains("post01_01_C1_1_0_0", slo.unseenComm);
            Assert.Contains("post01_01_C1_2_0_0", slo.notComComm);
            Assert.Equal("cpost01_01", slo.postWithUnseenComms[0]);

            Assert.True(UnityHost.RunUntil(() => wait.commAnimDone, 8));
            Assert.DoesNotContain("post01_01_C1_2_0_0", slo.notComComm);
            Assert.Contains("post01_01_C1_2_0_0", slo.unseenComm);

            // BOOL01 holds its comment and switches the trigger on; ShowOrHideComment lets it come.
            Assert.True(UnityHost.RunUntil(() => trigger.activeSelf, 1));
            Assert.Same(held.gameObject, trigger.GetComponent<RelatedCommentObject>().RelatedCommentObj);
            Assert.False(held.gameObject.activeSelf);
            Assert.True(UnityHost.RunUntil(() => held.commAnimDone, 8));
            UnityHost.RunSeconds(0.5f);
            Assert.Equal(Opening + 3, Badge(g));
            Assert.Equal("3", Text(card, "TextComments"));
            Assert.False(reaction.activeSelf);

            card.GetComponent<PostMain>().OpenComments();
            UnityHost.RunSeconds(3);
            // Opening the thread marks all its comments seen, so the badge falls back to the
            // opening count and the held comment's reaction shows.
            Assert.Equal(Opening, Badge(g));
            Assert.False(card.Find("TextComments/Img/NewCom").gameObject.activeSelf);
            Assert.True(reaction.activeSelf);
            // A seen comment loses its new-message marker.
            Assert.Null(now.transform.Find("BgL01/BgNewMess"));
            Assert.DoesNotContain("post01_01_C1_1_0_0", slo.unseenComm);
            Assert.DoesNotContain("post01_01_C1_3_0_0", slo.unseenComm);
            Assert.DoesNotContain("cpost01_01", slo.postWithUnseenComms);
            Assert.Empty(errors);
        }

        [Fact]
        public void ACommentComingWhileTheEmptyBadgeShrinksShowsTheBadgeAgain()
        {
            Scenes.GameScene g = NewGame();
            g.shareButton.onClick.Invoke();
            UnityHost.RunSeconds(0.1f);
            // The opening's two comments seen just before the third post's comment comes.
            g.panelPosts.transform.Find("ppost00_01").GetComponent<PostMain>().OpenComments();
            // One step between the two openings, so the badge empties and shrinks just as the
            // third post's comment arrives; it must then show 1 again.
            UnityHost.Step();
            g.panelPosts.transform.Find("ppost00_02").GetComponent<PostMain>().OpenComments();
            UnityHost.RunSeconds(1);
            Assert.Contains("post00_03_C1_1_0_0", g.saveLoadObjs.unseenComm);
            Assert.True(g.noticeImg.activeSelf);
            Assert.Equal(1, Badge(g));
            Assert.Empty(errors);
        }

        [Fact]
        public void WaitComesThroughTheQueueEndStopsAndOnlyCommentsInViewAreSeen()
        {
            Scenes.GameScene g = NewGameWith("post01_22");
            Transform thread = Publish(g);
            ShowComment now = Comment(thread, "C1_1_0_0"), reply = Comment(thread, "C1_1_1_0"), wait = Comment(thread, "C1_2_0_0");
            ShowComment end = Comment(thread, "C1_3_0_0"), after = Comment(thread, "C1_4_0_0");
            // As the thread's layout would place them: taller than the phone's view, the second wait far down.
            thread.GetComponent<RectTransform>().sizeDelta = new Vector2(480, 2000);
            now.transform.localPosition = new Vector3(0, -200, 0);
            reply.transform.localPosition = new Vector3(0, -400, 0);
            wait.transform.localPosition = new Vector3(0, -1500, 0);
            end.transform.localPosition = new Vector3(0, -1700, 0);
            after.transform.localPosition = new Vector3(0, -1900, 0);
            thread.Find("ppost01_22").GetComponent<PostMain>().OpenComments();

            Assert.True(UnityHost.RunUntil(() => now.commAnimDone, 1));
            // The delays are timed from the moment the first comment's animation has finished.
            float start = Time.time;
            Assert.True(UnityHost.RunUntil(() => now.bgInProcess, 1));
            float replyAt = -1, waitAt = -1;
            bool grows = false;
            Assert.True(UnityHost.RunUntil(() =>
            {
                if (replyAt < 0 && reply.gameObject.activeSelf) replyAt = Time.time;
                if (waitAt < 0 && wait.gameObject.activeSelf) waitAt = Time.time;
                float h = wait.GetComponent<RectTransform>().sizeDelta.y;
                // True only if the wait comment is caught mid-reveal: active, with a height
                // between 0 and 30.
                grows |= wait.gameObject.activeSelf && !wait.commAnimDone && h > 0 && h < 30;
                return wait.commAnimDone && reply.commAnimDone;
            }, 15));
            // Revealed, a comment grows to its height step by step.
            Assert.True(grows);
            // Both wait 2-5 s, then the queue shows the same user (@Neg) no twice within 4 s.
            Assert.True(replyAt - start >= 2 && waitAt - start >= 2);
            Assert.True(Math.Abs(waitAt - replyAt) >= 4);

            // END comes at once after its predecessor, and nothing comes after it.
            Assert.True(end.gameObject.activeSelf);
            UnityHost.RunSeconds(10);
            Assert.False(after.gameObject.activeSelf);
            // The comment after END never even starts its show process.
            Assert.False(after.ShowProcessStarted);

            // In view: the first two are seen; the second wait, 1500 down, is not until scrolled to.
            Assert.True(reply.bgInProcess);
            Assert.False(wait.bgInProcess);
            Assert.Equal(Opening + 1, Badge(g));
            Assert.Contains("post01_22_C1_2_0_0", g.saveLoadObjs.unseenComm);
            Assert.NotNull(wait.transform.Find("BgL01/BgNewMess"));

            // Moving the thread up 1200 brings the wait comment from -1500 to -300, into view, so
            // it is seen and the badge drops.
            thread.localPosition = new Vector3(0, 1200, 0);
            UnityHost.RunSeconds(3);
            Assert.True(wait.bgInProcess);
            Assert.Equal(Opening, Badge(g));
            Assert.DoesNotContain("post01_22_C1_2_0_0", g.saveLoadObjs.unseenComm);
            Assert.Null(wait.transform.Find("BgL01/BgNewMess"));
            Assert.Empty(errors);
        }

        [Fact]
        public void AnswersAreTypedCancelledBySwitchingAndSentToContinueTheThread()
        {
            Scenes.GameScene g = NewGameWith("post01_21");
            Transform thread = Publish(g);
            Transform card = g.panelPosts.transform.Find("ppost01_21");
            card.GetComponent<PostMain>().OpenComments();
            ShowComment first = Comment(thread, "C1_1_1_0"), second = Comment(thread, "C1_2_1_0"), onFirst = Comment(thread, "C1_1_1_1");
            Transform firstReply = first.transform.Find("Content/Button_Reply"), secondReply = second.transform.Find("Content/Button_Reply");
            TextMeshProUGUI firstText = firstReply.Find("Text_Comment").GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI secondText = secondReply.Find("Text_Comment").GetComponent<TextMeshProUGUI>();

            Assert.True(UnityHost.RunUntil(() => firstReply.gameObject.activeInHierarchy && secondReply.gameObject.activeInHierarchy, 5));
            UnityHost.RunSeconds(2);
            Assert.False(onFirst.gameObject.activeSelf);

            // Writing types the reply with the typing sound; opening the second reply cancels the first.
            first.WriteAnswer();
            bool sound = false;
            Assert.True(UnityHost.RunUntil(() => { sound |= g.typingSound.isPlaying; return firstText.text.Length > 3; }, 3));
            Assert.True(sound);
            // The first reply is cut off part-way through its text.
            Assert.True(firstText.text.Length < "First reply of Player One".Length);
            second.WriteAnswer();
            Assert.True(UnityHost.RunUntil(() => !g.dialogCtrl.typing, 3));
            // Cancelling clears the text and hides Share, but leaves the reply button usable for
            // another try.
            Assert.Equal("", firstText.text);
            Assert.False(firstReply.Find("Button_Share").gameObject.activeSelf);
            Assert.True(firstReply.GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.Equal("Second reply of Player One", secondText.text);
            Assert.True(secondReply.Find("Button_Share").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.False(g.dialogCtrl.GetComponent<TypingAudio>().enabled);

            second.CancelAnswer();
            Assert.Equal("", secondText.text);
            Assert.False(secondReply.Find("Button_Share").gameObject.activeSelf);

            first.WriteAnswer();
            // Waits for typing to start before waiting for it to end, so the end check cannot pass
            // before typing has begun.
            Assert.True(UnityHost.RunUntil(() => g.dialogCtrl.typing, 2));
            Assert.True(UnityHost.RunUntil(() => !g.dialogCtrl.typing, 3));
            Assert.Equal("First reply of Player One", firstText.text);
            first.SubmitAnswer();
            // Sending the answer lets the reply to it come; until then that reply was held.
            Assert.True(UnityHost.RunUntil(() => onFirst.commAnimDone, 3));
            Assert.False(firstReply.gameObject.activeSelf);
            Assert.True(first.transform.Find("Content/Text").gameObject.activeSelf);
            Assert.Equal("First reply of Player One", Text(first.transform, "Content/Text"));
            Assert.Equal("Player One", Text(first.transform, "Content/User"));
            Assert.Equal("4", Text(card, "TextComments"));
            UnityHost.RunSeconds(1);
            Assert.DoesNotContain("post01_21_C1_1_1_0", g.saveLoadObjs.notSentAnswers);
            // The cancelled second answer stays in notSentAnswers, and the sent one leaves it.
            Assert.Contains("post01_21_C1_2_1_0", g.saveLoadObjs.notSentAnswers);
            Assert.Empty(errors);
        }

        [Fact]
        public void LikesCountUpAndThePlayersLikeGoesOnBothCopiesAndIsSaved()
        {
            Scenes.GameScene g = NewGameWith("post01_02");
            Transform thread = Publish(g);
            Transform card = g.panelPosts.transform.Find("ppost01_02"), copy = thread.Find("ppost01_02");
            LikeAmounts amounts = thread.GetComponent<LikeAmounts>();
            LikeAmounts.LikeGO post = amounts.likeInfos.Find(l => l.goName == "ppost01_02");
            LikeAmounts.LikeGO comment = amounts.likeInfos.Find(l => l.goName == "post01_02_C1_1_0_0");
            // The post's like total lies between 10 and 18.
            Assert.InRange(post.likesTotal, 10, 18);

            int last = 0;
            Assert.True(UnityHost.RunUntil(() =>
            {
                int shown = int.Parse(Text(card, "Likes"));
                // Every step, the shown count must never fall, and the feed card and its copy in
                // the thread must agree.
                Assert.True(shown >= last);
                Assert.Equal(Text(card, "Likes"), Text(copy, "Likes"));
                last = shown;
                return shown == post.likesTotal && Text(thread, "post01_02_C1_1_0_0/Content/Likes") == comment.likesTotal.ToString();
            }, 90));

            LikeButton feedLike = card.Find("Likes").GetComponent<LikeButton>();
            feedLike.AddYourLike();
            Assert.Equal((post.likesTotal + 1).ToString(), Text(card, "Likes"));
            Assert.Equal((post.likesTotal + 1).ToString(), Text(copy, "Likes"));
            Assert.True(card.Find("Likes/ButtonUnlike").gameObject.activeSelf && !card.Find("Likes/ButtonLike").gameObject.activeSelf);
            Assert.True(copy.Find("Likes/ButtonUnlike").gameObject.activeSelf && !copy.Find("Likes/ButtonLike").gameObject.activeSelf);
            Assert.True(g.phoneButtonSound.isPlaying);
            // playerLikes holds the liked object's name.
            Assert.Equal(new[] { "ppost01_02" }, g.saveLoadObjs.playerLikes);

            // The like is removed on the thread copy, yet the feed card shows it undone too.
            copy.Find("Likes").GetComponent<LikeButton>().RemoveYourLike();
            Assert.Equal(post.likesTotal.ToString(), Text(card, "Likes"));
            Assert.True(card.Find("Likes/ButtonLike").gameObject.activeSelf && !card.Find("Likes/ButtonUnlike").gameObject.activeSelf);
            Assert.Empty(g.saveLoadObjs.playerLikes);

            thread.Find("post01_02_C1_1_0_0/Content/Likes").GetComponent<LikeButton>().AddYourLike();
            Assert.Equal((comment.likesTotal + 1).ToString(), Text(thread, "post01_02_C1_1_0_0/Content/Likes"));
            Assert.Equal(new[] { "post01_02_C1_1_0_0" }, g.saveLoadObjs.playerLikes);
            Assert.Empty(errors);
        }
    }
}
