/*
 * Reads character entries from a text file into charList and swaps each entry's four-character tag
 * for its display name in post text. GetCharacters runs at Start and appends to the list, so
 * ReplaceUserId has nothing to replace before it runs, and a second call adds duplicate entries.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Characters : MonoBehaviour
{
    [System.Serializable]
    public class UserProfData
    {
        public string userProfName;
        public Sprite userProfImg;       
    }  
    public bool checking;
    public List<UserProfData> charList = new List<UserProfData>();
    public List<Sprite> charImgList = new List<Sprite>();

    void Start()
    {
        GetCharacters();
    }

    public void GetCharacters()
    {
        string dPath = Application.dataPath + "/StreamingAssets/txt/characters.txt";
        var startCompString = "**// CHARACTERS_start //**";
        var endCompString = "**// CHARACTERS_end //**";
        StreamReader sr = new StreamReader(dPath);
        string line;
        while ((line = sr.ReadLine()) != null)
        {
            // Only the first block between the start and end markers is parsed; the end-marker
            // check below then stops the outer loop.
            if (line == startCompString)
            {
                while ((line = sr.ReadLine()) != endCompString)
                {
                    if (line != "")
                    {
                        if (line[0].ToString() == "@")
                        {
                            string s = null;
                            if (line.Contains("@Pla *") || line.Contains("@Fri *"))
                            {
                                s = line.Replace("/", ""); //prolema ke rewxeris te /
                            }
                            else
                            {
                                s = line.Replace("/", ""); //prolema ke rewxeris te /
                            }

                            // Keeps the three characters after "@": "@Pla * Alex" gives "Pla".
                            string spriteGetName = s.Remove(0, 1).Remove(3);

                            Sprite userProfImg = null;
                            // The loop has no break, so when several sprite names contain the key
                            // the last match wins; no match leaves the image null.
                            for (int i = 0; i < charImgList.Count; i++)
                            {
                                if (charImgList[i].name.Contains(spriteGetName))
                                {
                                    userProfImg = charImgList[i];
                                }
                            }



                            // The whole slash-free line is stored as the name, together with the
                            // matched sprite or null.
                            if (s != null)
                            {
                                UserProfData uData = new UserProfData();
                                uData.userProfName = s;
                                uData.userProfImg = userProfImg;
                                charList.Add(uData);
                            }
                        }
                    }
                }
            }
            if (line == endCompString)
            {
                break;
            }
        }
        sr.Close();
    }

    public void ReplaceUserId(string TXT, PostFromLoad PFM)
    {
        // Replaces tags in charList order and writes the result to PFM.postText; with a null PFM
        // the result is dropped.
        checking = true;
        string txt = TXT;
        for (int i = 0; i < charList.Count; i++)
        {
            string curId = charList[i].userProfName;

            // From "@Pla * Alex", index 7 onward gives "Alex" and the first four characters give
            // "@Pla", so every "@Pla" in the text becomes "Alex". A stored name shorter than seven
            // characters makes Remove throw.
            string curIdName = curId.Remove(0, 7);
            string curIdTag = curId.Remove(4);
            if (txt.Contains(curIdTag))
            {
                txt = txt.Replace(curIdTag, curIdName);
            }
        }
        if (PFM != null)
        {
            PFM.postText = txt;
        }

        checking = false;
    }
}
