/*
 * Asset holding one post's id, image flag, flag list and comment tree, filled from a text file by
 * GetDialContentFromTxt. The file name is built from two characters of the id taken from
 * startLine, with an "ext" variant when extra is set. Lines between startLine and endLine are cut
 * at fixed character columns into comments nested up to four levels deep (ComL00 to ComL03). Each
 * comment is stored under listPost1 or listPost2 according to its C1 or C2 tag. postContentFilled
 * is set once parsing ends.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[CreateAssetMenu(fileName = "new Post", menuName = "Post")]
public class Post : ScriptableObject
{
    [HideInInspector] public bool postContentFilled;

    [Header("Fill in editor")]
    public string startLine, endLine;
    public bool extra;

    [Header("Code will fill:")]
    public string pId;
    public bool hasImage;

    [System.Serializable]
    public class ComDetails
    {
        public string cId, userCode;
        public bool canCom, isAnswer, isPositive;
        public string showCondition, likes;
        [TextArea(1,5)]
        public string text;
    }

    [System.Serializable]
    public class ComL03
    {
        /// <summary>
        /// Deepest level: holds details only and no child list.
        /// </summary>
        public int comLevel = 3;
        public ComDetails commDetiles = new ComDetails();
    }

    [System.Serializable]
    public class ComL02
    {
        public int comLevel = 2;
        public ComDetails commDetiles = new ComDetails();
        public List<ComL03> comL03 = new List<ComL03>();
    }

    [System.Serializable]
    public class ComL01
    {
        public int comLevel = 1;
        public ComDetails commDetiles = new ComDetails();
        public List<ComL02> comL02 = new List<ComL02>();
    }

    [System.Serializable]
    public class ComL00
    {
        public ComDetails commDetiles = new ComDetails();
        public List<ComL01> comL01 = new List<ComL01>();
    }

    public List<string> listBools = new List<string>();
    public List<ComL00> listPost1 = new List<ComL00>();
    public List<ComL00> listPost2 = new List<ComL00>();

    public void GetDialContentFromTxt()
    {
        pId = startLine.Replace("**// ", "").Replace("_start //**", "");

        // Remove(6) keeps the first six characters and Remove(0,4) drops four of them, leaving
        // characters 4 and 5: "post07" gives "07". An id shorter than six characters throws here.
        string result = pId.Remove(6).Remove(0, 4);

        // Cleared first so parsing the same asset again does not duplicate entries.
        listPost1.Clear(); listPost2.Clear(); listBools.Clear();

        string textDialogFile;

        if(!extra)
        {
            textDialogFile = "dialog" + result + ".txt"; 
        }
        else
        {
            textDialogFile = "dialog" + result + "ext.txt";
        }

        StreamReader textReader = new StreamReader(Application.dataPath + "/StreamingAssets/txt/" + textDialogFile);

        string textLine;
        while ((textLine = textReader.ReadLine()) != null)
        {
            if (textLine == startLine)
            {
                // Reads only until endLine, so endLine must appear after startLine in the file.
                while ((textLine = textReader.ReadLine()) != endLine)
                {
                    if (textLine.Contains("* C"))
                    {
                        // Fields sit at fixed columns: 8 id characters from index 2, a 4-character
                        // user code from 17, 3 like characters from 28, a 10-character condition
                        // from 34 with slashes and spaces removed, and the text from 48 on, so
                        // each comment line needs at least 48 characters.
                        string textComId = pId + "_" + textLine.Remove(0,2).Remove(8);
                        string textCode = textLine.Remove(0,17).Remove(4);
                        string textText = textLine.Remove(0,48);
                        string textVisibCond = textLine.Remove(0,34).Remove(10).Replace("/", "").Replace(" ", "");
                        string textLikes = textLine.Remove(0,28).Remove(3);

                        // iC1C2 stays 0, so deeper comments attach under the first top-level
                        // comment of each list.
                        int iC1C2 = 0;

                        // Characters 5 and 7 are digits giving the parent position; subtracting 48
                        // turns the character into its number and subtracting 1 makes it
                        // zero-based, so '2' selects index 1.
                        var lvlInComL01 = textLine[5];
                        var lvlInComL02 = textLine[7];

                        // Top-level comments set isPositive but never canCom or isAnswer; level 1
                        // sets those two but not isPositive.
                        if (textLine.Contains("* 0 *"))
                        {
                            ComL00 _comLo = new ComL00
                            {
                                commDetiles =
                                {
                                    cId = textComId,
                                    userCode = textCode,
                                    isPositive = textLine.Contains("* P *"),
                                    text = textText,
                                    showCondition = textVisibCond,
                                    likes = textLikes
                                }
                            };

                            // A line tagged both C1 and C2 adds the same object to both lists.
                            if (textLine.Contains("* C1"))  { listPost1.Add(_comLo); }
                            if (textLine.Contains("* C2"))  { listPost2.Add(_comLo); }

                        }
                        else if (textLine.Contains("* 1 *"))
                        {
                            ComL01 _comL01 = new ComL01
                            {
                                commDetiles =
                                {
                                    cId = textComId,
                                    userCode = textCode,
                                    text = textText ,
                                    canCom = textLine.Contains("* C *"),
                                    isAnswer = textLine.Contains("* A *"),
                                    showCondition = textVisibCond,
                                    likes = textLikes
                                }
                            };

                            if (textLine.Contains("* C1"))  { listPost1[iC1C2].comL01.Add(_comL01); }
                            if (textLine.Contains("* C2"))  { listPost2[iC1C2].comL01.Add(_comL01); }   
                            
                        }
                        else if(textLine.Contains("* 2 *"))
                        {
                            ComL02 _comL02 = new ComL02
                            {
                                commDetiles =
                                {
                                    cId = textComId,
                                    userCode = textCode,
                                    isPositive = textLine.Contains("* P *"),
                                    text = textText,
                                    canCom = textLine.Contains("* C *"),
                                    isAnswer = textLine.Contains("* A *"),
                                    showCondition = textVisibCond,
                                    likes = textLikes
                                }
                            };

                            if (textLine.Contains("* C1"))  { listPost1[iC1C2].comL01[(lvlInComL01 - 48) - 1].comL02.Add(_comL02); }
                            if (textLine.Contains("* C2"))  { listPost2[iC1C2].comL01[(lvlInComL01 - 48) - 1].comL02.Add(_comL02); }

                        }
                        else if (textLine.Contains("* 3 *"))
                        {
                            ComL03 _comL03 = new ComL03
                            {
                                commDetiles =
                                {
                                    cId = textComId,
                                    userCode = textCode,
                                    isPositive = textLine.Contains("* P *"),
                                    text = textText,
                                    canCom = textLine.Contains("* C *"),
                                    isAnswer = textLine.Contains("* A *"),
                                    showCondition = textVisibCond,
                                    likes = textLikes
                                }
                            };

                            if (textLine.Contains("* C1"))  { listPost1[iC1C2].comL01[(lvlInComL01 - 48) - 1].comL02[(lvlInComL02 - 48) - 1].comL03.Add(_comL03); }
                            if (textLine.Contains("* C2"))  { listPost2[iC1C2].comL01[(lvlInComL01 - 48) - 1].comL02[(lvlInComL02 - 48) - 1].comL03.Add(_comL03); }

                        }                      
                    }

                    //------ FLAGS ------
                    else if (textLine.Contains("* BOOL"))
                    {
                        // Stored with asterisks and spaces removed, e.g. "* BOOL x *" becomes
                        // "BOOLx".
                        listBools.Add(textLine.Replace("*", "").Replace(" ", ""));
                    }

                    else if(textLine.Contains("* HasImg: Y"))
                    {
                        // hasImage changes only when one of these tags appears; otherwise it keeps
                        // its earlier value.
                        hasImage = true;
                    }
                    else if (textLine.Contains("* HasImg: N"))
                    {
                        hasImage = false;
                    }
                }
            }

            // After a section has been read textLine equals endLine, so only the first matching
            // section is parsed.
            if (textLine == endLine)
            {
                break;
            }
        }

        textReader.Close();

        postContentFilled = true;
    }
}
