/*
 * Shows queued comments one at a time and keeps the same user from appearing twice in a row within
 * a few seconds. SetInQue appends a comment and wakes the component. Update shows the head when no
 * wait is running, logs its user in lastUsers for four seconds and blocks the next showing for one
 * second. It disables itself once the queue is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommentQueue : MonoBehaviour
{
    public List<ShowComment> commQueue = new List<ShowComment>();
    public List<string> lastUsers = new List<string>();
    public bool wait;
    public bool recentUser;

    // Update is called once per frame
    void Update()
    {
        if (commQueue.Count > 0)
        {
            if (!wait)
            {
                recentUser = false;
                //search the recent users for the natural flow of printed comments
                if (lastUsers.Count > 0)
                {
                    for (int i = 0; i < lastUsers.Count; i++)
                    {
                        // Matching is by substring, so a recent entry "Alexa" also holds back a
                        // head named "Alex".
                        if (lastUsers[i].Contains(commQueue[0].commUName))
                        {
                            if (commQueue.Count > 1)
                            {
                                // Moves the head one place back: [A, B, C] becomes [A, B, A, C]
                                // and then [B, A, C], since Remove drops the first A.
                                commQueue.Insert(2, commQueue[0]);
                                commQueue.Remove(commQueue[0]);
                            }
                            else
                            {
                                // A lone comment from a recent user retries after two seconds.
                                wait = true;
                                StartCoroutine(WaitIE(2f));
                            }
                            recentUser = true;
                        }
                    }
                }
            
                if (!recentUser)
                {
                StartCoroutine(UpdateUserString(commQueue[0].commUName));
                commQueue[0].goThis.SetActive(true);
                commQueue.Remove(commQueue[0]);

                wait = true;
                StartCoroutine(WaitIE(1f));
                }

                 
            }
            
        }
        else { enabled = false; }


    }

    public void SetInQue(ShowComment SC)
    {
        commQueue.Add(SC);
        if (enabled==false)
        {
            enabled = true;
        }
    }

    IEnumerator UpdateUserString(string uName)
    {
        lastUsers.Add(uName);
        yield return new WaitForSeconds(4f);
        for (int i = lastUsers.Count - 1; i >= 0; i--)
        {
            // Removes every matching entry, so an entry added by a later showing of the same user
            // can go before its own four seconds are up.
            if (lastUsers[i].Contains(uName))
            {
                lastUsers.Remove(lastUsers[i]);
            }
        }
    }

    IEnumerator WaitIE(float TIME)
    {
        yield return new WaitForSeconds(TIME);
        wait = false;
    }
}
