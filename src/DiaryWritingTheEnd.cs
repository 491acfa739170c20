/*
 * Reads the ending diary text from a file under StreamingAssets, choosing the positive or negative
 * version by the positive flag, and types it into a TextMeshPro field one character at a time.
 * WriteIE drives the typing and, through the shared write and pause flags, tells WriteSoundIE when
 * to play scratch sounds. After the text, it fades in the end screen's background and then its two
 * texts, shows the end screen's first child and the main-menu button, and asks GameController to
 * show the cursor. Awake hides those objects so none of them appears before the sequence reaches
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class DiaryWritingTheEnd : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI tmpField;
    [SerializeField] private AudioSource asWrite;
    [SerializeField] private AudioClip[] acWrite;
    [SerializeField] private GameObject goButtonToMainMenu;
    [SerializeField] private GameObject goTheEndScreen;


    private List<string> paragraph = new List<string>();
    public bool positive;
    private bool write;
    /// <summary>
    /// Starts as true so WriteSoundIE stays silent until the first character is typed.
    /// </summary>
    private bool pause = true;

    private void Awake()
    {
        if (goButtonToMainMenu.activeSelf)
        {
            goButtonToMainMenu.SetActive(false);
        }
        if (goTheEndScreen.activeSelf)
        {
            goTheEndScreen.SetActive(false);
        }
        if (goTheEndScreen.transform.GetChild(0).gameObject.activeSelf)
        {
            goTheEndScreen.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        Write();
    }

    private void Write()
    {
        string getPath = "";
        tmpField.text = "";
        if (positive)
        {
            getPath = Application.dataPath + "/StreamingAssets/txt/diary_PositiveEnd.txt";
        }
        else
            getPath = Application.dataPath + "/StreamingAssets/txt/diary_NegativeEnd.txt";

        // If the file at this path is missing, StreamReader throws and no text is written.
        StreamReader reader = new StreamReader(getPath);
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            // Blank lines are dropped, so each kept line becomes one paragraph followed by a
            // single break in the output.
            if (line != "")
            {
                paragraph.Add(line);
            }
        }
        reader.Close();
        StartCoroutine(WriteIE());
    }

    IEnumerator WriteIE()
    {
        string currentlyAnimatedText = "";
        for (int each_sentence = 0; each_sentence < paragraph.Count; each_sentence++)
        {
            // The whole text, with <br> after each paragraph, is built up front; typing never
            // changes it, only how much of it is visible.
            currentlyAnimatedText = currentlyAnimatedText + paragraph[each_sentence] + "<br>";
        }
        int curAnimIndex = 0;

        write = true;
        StartCoroutine(WriteSoundIE());
        for (int each_sentence = 0; each_sentence < paragraph.Count; each_sentence++)
        {
            pause = false;
            int paragraphLength = paragraph[each_sentence].Length;
            int currentPlace = 0;
            while (paragraphLength > currentPlace)
            {
                currentPlace++;
                curAnimIndex++;
                tmpField.text = currentlyAnimatedText;
                // Inserting a fully transparent color tag after curAnimIndex characters hides
                // everything past that point while the full text stays in place, so the visible
                // part keeps its final layout.
                tmpField.text = tmpField.text.Insert(curAnimIndex, "<color=#00000000>");
                yield return new WaitForSeconds(Random.Range(0.025f, 0.04f));
            }
            // Skips the four characters of the <br> tag so the next step lands on the next
            // paragraph's first character. With paragraphs Hi and Yo, the text is Hi<br>Yo<br>;
            // after Hi the index is 2, it becomes 6, and the next step inserts at 7, showing
            // Hi<br>Y.
            curAnimIndex += 4;
            pause = true;
            yield return new WaitForSeconds(0.4f);
        }

        // Clearing write ends WriteSoundIE's loop after its current wait.
        write = false;
        yield return new WaitForSeconds(3f);

        //The End

        Image imgBg = goTheEndScreen.GetComponent<Image>();
        TextMeshProUGUI text1 = goTheEndScreen.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI text2 = goTheEndScreen.transform.GetChild(2).gameObject.GetComponent<TextMeshProUGUI>();

        Color32 colorStart = new Color32(0, 0, 0, 0);
        Color32 colorEnd = new Color32(0, 0, 0, 255);

        // Every part starts fully transparent before the screen is activated, so it appears by
        // fading: first the black background over 1 s, then text1 in white over 1 s, then text2
        // over 0.5 s.
        imgBg.color = colorStart;
        text1.faceColor = colorStart;
        text2.faceColor = colorStart;

        goTheEndScreen.SetActive(true);
        float t = 0;
        float tA = 1f;
        while (t < tA)
        {
            imgBg.color = Color.Lerp(colorStart, colorEnd, (t / tA));
            t += Time.deltaTime;
            yield return null;
        }

        colorStart = new Color32(255, 255, 255, 0);
        colorEnd = new Color32(255, 255, 255, 255);

        t = 0;
        while (t < tA)
        {
            text1.faceColor = Color.Lerp(colorStart, colorEnd, (t / tA));
            t += Time.deltaTime;
            yield return null;
        }

        t = 0;
        tA = 0.5f;
        while (t < tA)
        {
            text2.faceColor = Color.Lerp(colorStart, colorEnd, (t / tA));
            t += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(1f);
        // Child 0 and the menu button appear last, one second after the fades end.
        goTheEndScreen.transform.GetChild(0).gameObject.SetActive(true);
        goButtonToMainMenu.SetActive(true);
        GameController.gameCtrl.ShowTheCursor();
        yield return null;
    }

    /// <summary>
    /// Plays random scratch clips every 0.1 to 0.2 s while typing, silent between paragraphs. It
    /// never picks the same clip twice in a row, unless acWrite holds only one.
    /// </summary>
    IEnumerator WriteSoundIE()
    {
        int sNow = 0;
        int sWas = 0;
        float targetWaitTime = 0;
        float volume = asWrite.volume;
        
        while (write)
        {
            sNow = Random.Range(0, acWrite.Length);
            while (sNow == sWas && acWrite.Length > 1)
            {
                sNow = Random.Range(0, acWrite.Length);
            }
            sWas = sNow;
            if (pause == false)
            {
                asWrite.clip = acWrite[sNow];
                asWrite.pitch = Random.Range(0.9f, 1.05f);
                asWrite.volume = Random.Range(volume - 0.15f, volume);
                asWrite.Play();
            }
            targetWaitTime = Random.Range(0.1f, 0.2f);
            yield return new WaitForSeconds(targetWaitTime);
        }
    }
}
