/*
 * Gives each object a random like target and then raises its displayed count toward that target
 * over time. CreateLikeDetails picks a total from one of three tiers and a starting count, and
 * stores both under the GameObject's name in a LikeAmounts list. StartLikeOperation must be called
 * later with the same list. Its coroutine finds that entry by name, raises the count in up to
 * three stages of shrinking steps separated by waits of several seconds, and writes each value to
 * one or two text fields and back into the entry. The tier bound fields are used both to pick
 * totals and to size steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Likes : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; when several instances exist, the one that wakes last is kept.
    /// </summary>
    public static Likes likes;

    private void Awake()
    {
        likes = this;
    }

    // VARIABLER

    int minMiL = 5;
    int minMaL = 9;
    int medMiL = 10;
    int medMaL = 19;
    int maxMiL = 20;
    int maxMaL = 35;

    

   


    /// <summary>
    /// Adds one LikeGO entry to LA, keyed by GO's name, with a random total from the tier named in
    /// LIKEAMOUNT and a starting count of all, half or none of it.
    /// </summary>
    public void CreateLikeDetails(string LIKEAMOUNT, LikeAmounts LA, GameObject GO, bool ALLIN, bool HALFIN)
    {
        // Skapa like lista 

        int _minL = 0;
        int _maxL = 0;

        // Tiers are tested by substring in the order min, med, max, so the first match wins. If
        // none matches, both bounds stay 0 and the total comes out 0.
        if (LIKEAMOUNT.Contains("min"))
        {
            _minL = minMiL;
            _maxL = minMaL;
            
        }
        else if (LIKEAMOUNT.Contains("med"))
        {
            _minL = medMiL;
            _maxL = medMaL;
            
        }
        else if (LIKEAMOUNT.Contains("max"))
        {
            _minL = maxMiL;
            _maxL = maxMaL;
            
        }


        LikeAmounts.LikeGO LGO = new LikeAmounts.LikeGO();
        

        LGO.goName = GO.name;
        // The int overload of Random.Range excludes its upper bound, so min yields 5 to 8, med 10
        // to 18 and max 20 to 34.
        LGO.likesTotal = Random.Range(_minL, _maxL);

        // ALLIN takes precedence over HALFIN, and the half uses integer division, so a total of 7
        // starts at 3.
        if (ALLIN)
        {
            LGO.likesNow = LGO.likesTotal;
        }
        else if (HALFIN)
        {
            LGO.likesNow = LGO.likesTotal / 2;
        }
        else
        {
            LGO.likesNow = 0;
        }


        // Spara info

        LA.likeInfos.Add(LGO);
    }


    /// <summary>
    /// The coroutine runs on this component, so it stops if this object is disabled or destroyed.
    /// LIKEOBJ01 must carry a TextMeshProUGUI, while LIKEOBJ02 may be null.
    /// </summary>
    public void StartLikeOperation(GameObject LIKEOBJ01, GameObject LIKEOBJ02, LikeAmounts LA, GameObject GO)
    {
        StartCoroutine(LikesIE(LIKEOBJ01, LIKEOBJ02, LA, GO));
    }



    IEnumerator LikesIE(GameObject LIKEOBJ01, GameObject LIKEOBJ02, LikeAmounts LA, GameObject GO)
    {

        int nowL = 0;
        int totalL = 0;
        int minL = 0;
        int maxL = 0;
        int addL = 0;

        int infoPlace = 0;

        // The scan does not stop at a match, so with duplicate names the last entry is used. With
        // no match, both counts stay 0 and the text simply shows 0.
        for (int i = 0; i < LA.likeInfos.Count; i++)
        {
            if (LA.likeInfos[i].goName == GO.name)
            {
                nowL = LA.likeInfos[i].likesNow;
                totalL = LA.likeInfos[i].likesTotal;
                infoPlace = i;
            }
        }



        TextMeshProUGUI Likes01TMPro = LIKEOBJ01.GetComponent<TextMeshProUGUI>();


        TextMeshProUGUI Likes02TMPro = null;

        if (LIKEOBJ02 != null)
        {
            Likes02TMPro = LIKEOBJ02.GetComponent<TextMeshProUGUI>();
        }




        // A count that is already complete, including one that started full, is written once with
        // no waiting.
        if (nowL == totalL)
        {
            Likes01TMPro.text = totalL.ToString();
            


            if (LIKEOBJ02 != null)
            {
                Likes02TMPro.text = totalL.ToString();
            }
        }
        else
        {
            minL = 0;
            maxL = 0;
            

            // The division is done on ints before the float conversion: a total of 15 gives half 7
            // and fourFift (15/5)*4 = 12.
            float half = totalL / 2;
            float fourFift = (totalL / 5) * 4;
            


            //Ökning upp till hälften
                
            if(nowL < half)
            {
                // This stage is an if rather than a loop, so it takes at most one step followed by
                // a wait of 2 to 4 seconds.
                addL = Random.Range(minL, maxL);

                nowL += addL;

                if (nowL > totalL)
                {
                    nowL = totalL;
                }

                // Every step is written back to the shared entry, so a later call with the same
                // LikeAmounts starts from the stored count.
                LA.likeInfos[infoPlace].likesNow = nowL;
                Likes01TMPro.text = nowL.ToString();

                if (LIKEOBJ02 != null)
                {
                    Likes02TMPro.text = nowL.ToString();
                }

                if (nowL < totalL)
                {
                    float timeT = Random.Range(2, 5);
                    yield return new WaitForSeconds(timeT); 
                }
                else
                {
                    yield return null;
                }

            }
            


            //Fortsatt ökning (minst 1/5 del av totala)
            if (nowL < fourFift)
            {
                // Step size follows the tier of the total, using integer math. Below 10, (5/5)*4
                // and (9/5)*4 are both 4, and Random.Range(4, 4) returns 4. Below 20, steps are 8
                // to 11; otherwise they are 16 to 27.
                if (totalL < medMiL)
                {
                    minL = (minMiL / 5) * 4;
                    maxL = (minMaL / 5) * 4;
                }
                else if (totalL < maxMiL)
                {
                    minL = (medMiL / 5) * 4;
                    maxL = (medMaL / 5) * 4;
                }
                else
                {
                    minL = (maxMiL / 5) * 4;
                    maxL = (maxMaL / 5) * 4;
                }


                while (nowL < fourFift)
                {
                    addL = Random.Range(minL, maxL);

                    nowL += addL;

                    if (nowL > totalL)
                    {
                        nowL = totalL;
                    }

                    LA.likeInfos[infoPlace].likesNow = nowL;
                    
                    Likes01TMPro.text = nowL.ToString();

                    if (LIKEOBJ02 != null)
                    {
                        Likes02TMPro.text = nowL.ToString();
                    }

                    if (nowL < totalL)
                    {
                        // Waits 2 to 7 whole seconds between steps; once the target is reached it
                        // yields a single frame instead.
                        float timeT = Random.Range(2, 8);
                        yield return new WaitForSeconds(timeT);
                    }
                    else
                    {
                        yield return null;
                    }
                }
            }



            // Sista backningen      ( 0 - 15 / 20%)

            if (totalL < medMiL)
            {
                // The final stage adds 0 or 1 per step when the total is below 10, 0 to 4 below
                // 20, and 0 to 6 otherwise. A zero step still waits, so the last likes can take
                // several intervals to arrive.
                minL = 0;
                maxL = 2;
            }
            else if (totalL < maxMiL)
            {
                minL = 0;
                maxL = 5;
            }
            else
            {
                minL = 0;
                maxL = 7;
            }


            // The clamp makes nowL land exactly on totalL, which is what ends this loop.
            while (nowL < totalL)
            {
                addL = Random.Range(minL, maxL);

                nowL += addL;

                if (nowL > totalL)
                {
                    nowL = totalL;
                }

                LA.likeInfos[infoPlace].likesNow = nowL;
                
                Likes01TMPro.text = nowL.ToString();

                if (LIKEOBJ02 != null)
                {
                    Likes02TMPro.text = nowL.ToString();
                }

                if (nowL < totalL)
                {
                    // Waits 3 to 8 whole seconds between final steps.
                    float timeT = Random.Range(3, 9);
                    yield return new WaitForSeconds(timeT);
                }
                else
                {
                    yield return null;
                }
            }
        }
    }
}
