/*
 * Takes an in-game photo with a camera flash. TakePhoto starts a coroutine that fades the flash
 * image in, hides the listed objects, then fades the flash out. At the end of the frame it either
 * reads a centred square of the screen into a new texture or uses the related PostComposite's
 * preset photo. The result goes into photoSlot, PostPhotoTaken is set, and the hidden objects are
 * shown again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Screenshot : MonoBehaviour
{
    public string iFileName;
    public PostComposite RelatedPostCompS;

    public List<GameObject> hideWhilePhoto = new List<GameObject> { };

    public Camera cameraMain;
    public RawImage photoSlot;

    public GameObject flash;
    [SerializeField] private AudioSource audioS;
    private Image _imgFlash;
    private Color _colorFlash;

    /// <summary>
    /// Flash alpha kept between steps; it starts at 0 and ends each capture back at 0.
    /// </summary>
    private float aNow;

    private float fDelay = 0.01f;
    private float aAdd = 0.2f;
    private float aTake = 0.2f;


    private void Start()
    {
        _imgFlash = flash.GetComponent<Image>();
        _colorFlash = _imgFlash.color;

        _colorFlash.a = 0;
        _imgFlash.color = _colorFlash;
    }

    public void TakePhoto()
    {
        StartCoroutine(CaptureScreen());

    }

    private IEnumerator CaptureScreen()
    {


        audioS.Play();
        flash.SetActive(true);

        // The alpha rises 0.2, 0.4, 0.6, 0.8, then snaps to exactly 1 once past 0.85, so the loop
        // ends after five steps of about 0.01 s each.
        while(aNow < 1)
        {
            aNow += aAdd;

            if (aNow > 0.85)
                aNow = 1;

            _colorFlash.a = aNow;
            _imgFlash.color = _colorFlash;
            yield return new WaitForSeconds(fDelay);
        }

        foreach (GameObject dispObj in hideWhilePhoto)
        {
            if(dispObj != null)
                dispObj.SetActive(false);
        }

        yield return new WaitForSeconds (0.07f);

        // Falls 0.8, 0.6, 0.4, 0.2, then snaps to 0 below 0.15, so small float remainders cannot
        // leave the flash faintly visible.
        while(aNow > 0)
        {
            aNow -= aTake;

            if (aNow < 0.15)
                aNow = 0;

            _colorFlash.a = aNow;
            _imgFlash.color = _colorFlash;
            yield return new WaitForSeconds(fDelay);
        }

        flash.SetActive(false);
        yield return new WaitForEndOfFrame();

        if(RelatedPostCompS.PreSetPhoto == null)
        {
            int RTHeight = Screen.height;
            int RTWidth = Screen.width;

            // Centres the square crop: on a 1920 x 1080 screen, diff is 960 - 540 = 420, so a 1080
            // x 1080 block is read starting at x = 420.
            int diff = RTWidth / 2 - RTHeight / 2;

            cameraMain.targetTexture = RenderTexture.GetTemporary(RTWidth, RTHeight, 16);
            RenderTexture renderTexture = cameraMain.targetTexture;

            Texture2D mMap = new Texture2D(RTHeight, RTHeight, TextureFormat.ARGB32, false);
            mMap.ReadPixels(new Rect(diff, 0, RTHeight, RTHeight), 0, 0);
            mMap.Apply();

            photoSlot.texture = mMap;

            RenderTexture.ReleaseTemporary(renderTexture);
            cameraMain.targetTexture = null;
        }
        else
        {
            photoSlot.texture = RelatedPostCompS.PreSetPhoto.texture;
        }

        // Signals the related PostComposite that a photo now sits in photoSlot.
        RelatedPostCompS.PostPhotoTaken = true;

        foreach (GameObject dispObj in hideWhilePhoto)
        {
            if (dispObj != null)
                dispObj.SetActive(true);
        }
    }
}
