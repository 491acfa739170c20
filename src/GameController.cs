/*
 * Coordinates the scene's pause, phone, close-look and post-making states from one static
 * instance. Awake looks up the named canvas panels, player, look components and the phone volume's
 * depth of field. Each frame, Update handles Escape for pause and Tab for the phone unless noPause
 * is set. Pausing, opening the phone and looking closer all go through PlayerInteracting, which
 * toggles Player.canInterract along with the camera lock, movement and cursor. Post making runs as
 * a coroutine that holds makingPost, so the phone cannot close until the post is complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class GameController : MonoBehaviour
{

    /// <summary>
    /// While true, Update ignores Escape and Tab. StartFade keeps it true until its start-up
    /// sequence ends.
    /// </summary>
    public bool noPause = true;
    /// <summary>
    /// Assigned in Awake; other scripts reach the controller through this field.
    /// </summary>
    public static GameController gameCtrl;
    private GameObject _goCanvas, _goPauseMenu, _goInventory, _goPhone, _goLook, _goSmallPhone;
    private Player _player;
    private LookX _lookX;
    private LookY _lookY;
    public DialogCtrl dialogCtrl;
    private PhoneScript _phoneScript;
    private PostComposite _postCompS;
    /// <summary>
    /// Left unset if the PostProcessPhone volume's profile has no DepthOfField override. It is
    /// switched on while the phone is open or a close look is shown.
    /// </summary>
    DepthOfField _depthOfField;
    private PauseMenu _pauseMenu;
    public bool gameIsPaused;
    /// <summary>
    /// Static, so other scripts can read it without the instance. In this class it is set by
    /// ActivatePhone and ClosePhone.
    /// </summary>
    public static bool phoneOpen;
    private bool makingPost;
    public bool lookingCloser;
    public PocketSound pocketSound;


    [SerializeField] private GameObject _goIconCamera;

    private void Awake()
    {
        gameCtrl = this;
        _goCanvas = GameObject.Find("Canvas");
        _goPauseMenu = _goCanvas.transform.Find("Panel_PauseMenu").gameObject;
        _goInventory = _goCanvas.transform.Find("Panel_Inventory").gameObject;
        _goPhone = _goCanvas.transform.Find("Panel_Phone").gameObject;
        _goLook = _goCanvas.transform.Find("Panel_Look").gameObject;
        _goSmallPhone = _goCanvas.transform.Find("imgPhone").gameObject;
        _player = GameObject.Find("Player").GetComponent<Player>();
        _lookY = GameObject.Find("LookY").GetComponent<LookY>();
        _lookX = _player.GetComponent<LookX>();
        // The cursor UI object is activated and then hidden at once. The system cursor is also
        // hidden at the end of Awake.
        CursorUI.cursorUi = _goCanvas.transform.Find("cursorUI").gameObject.GetComponent<CursorUI>();

        _goCanvas.transform.Find("cursorUI").gameObject.SetActive(true);

        CursorUI.cursorUi.Hide();

        _pauseMenu = _goPauseMenu.GetComponent<PauseMenu>();


        // Keeps the override object itself, so toggling its active flag later turns the effect on
        // or off in the volume.
        if (GameObject.Find("GameSystem").transform.Find("PostProcessPhone").GetComponent<Volume>().profile.TryGet<DepthOfField>(out DepthOfField depth))
        {
            _depthOfField = depth;
        }

        _goPauseMenu.SetActive(false);
        _goInventory.SetActive(true);
        dialogCtrl = GameObject.Find("DialogCtrl").GetComponent<DialogCtrl>();
        _phoneScript = _goPhone.GetComponent<PhoneScript>();
        Cursor.visible = false;


    }

    void Start()
    {
        // Runs in Start, after every active object's Awake has run.
        _phoneScript.GetVariables();

    }
    void Update()
    {
        if (!noPause)
        {
            PauseTheGame();
            
            PhoneKeyP();

        }
    }
    void PhoneKeyP()
    {
        // Tab does nothing while paused. With the phone shut, Tab opens it, and if no post is in
        // progress the stored composite is dropped. The next post then closes the open comm panel
        // before taking Player.currentPostComp.
        if (Input.GetKeyDown(KeyCode.Tab) && !gameIsPaused)
        {
            if (!phoneOpen)
            {
                ActivatePhone();
                if (!Player.Posting && _postCompS != null)
                {
                    _postCompS = null;
                }
            }
            else
            {
                // With the phone open, Tab closes it only when no dialog is typing and no post is
                // being made.
                if (!dialogCtrl.typing && !makingPost)
                {
                    _phoneScript.ClosePhoneButton();

                }



            }
        }
    }
    public void CompositePost()
    {//closes the phone and lets making a post + holds information on the current postComposite object
        StartCoroutine(PreparingPostIE());

    }
    /// <summary>
    /// makingPost stays true throughout, so ClosePhone and Tab refuse to close the phone. The
    /// coroutine fills the post panel and waits until the composite reports its content filled and,
    /// if it has a photo, the photo taken. Only then does it reopen the phone. The while loop body
    /// runs once, because makingPost is cleared at its end.
    /// </summary>
    IEnumerator PreparingPostIE()
    {
        makingPost = true;
        // A composite different from the last one closes whichever comm panel is open before it is
        // adopted.
        if (_postCompS != Player.currentPostComp)
        {
            _phoneScript.CloseCurrentOpenCommPanel();
            _postCompS = Player.currentPostComp;
        }
        if (!Player.Posting)
        {
            Player.Posting = true;

        }
        while (makingPost)
        {
            _postCompS.FillPostCompPanel();

            // The small phone icon is hidden, with the pocket sound, while the post is composed.
            if (_goSmallPhone.activeSelf) { PhoneIconOnOff(false); }
            while (!_postCompS.postContentIsFilled)
            {//waits untill the postComposition is filled
                
                yield return null;

            }

            if (_postCompS.HasAPhoto)//when a photo needs to be taken
            {
                while (!_postCompS.PostPhotoTaken)
                {
                    yield return null;

                }
            }

            // If the phone object is still active, this call only locks interaction.
            ActivatePhone();
            makingPost = false;
            yield return null;

        }

    }

    /// <summary>
    /// Opens the look panel even when PanelToLook is null. Interaction is locked only if the player
    /// can currently interact.
    /// </summary>
    public void LookCloser(GameObject PanelToLook)
    {
        _goLook.SetActive(true);
        _goLook.GetComponent<PanelLook>().CurrentlyLooking = PanelToLook;

        if (PanelToLook != null)
        {
            PanelToLook.SetActive(true);
        }
        lookingCloser = true;
        _depthOfField.active = true;

        if (Player.canInterract)
        {
            PlayerInteracting();

        }
    }

    /// <summary>
    /// lookingCloser is cleared before PlayerInteracting runs, because the unlock branch there is
    /// skipped while it is still true.
    /// </summary>
    public void StopLookingCloser(GameObject PanelLooking)
    {
        _goLook.GetComponent<PanelLook>().CurrentlyLooking = null;
        if (PanelLooking != null)
        {
            PanelLooking.SetActive(false);
        }
        _goLook.SetActive(false);
        lookingCloser = false;
        _depthOfField.active = false;

        if (!Player.canInterract)
        {
            PlayerInteracting();

        }
    }

    /// <summary>
    /// Pausing is refused while the phone is open. Setting timeScale to 0 halts scaled-time code,
    /// while the unscaled BlackScreen and LoadingAnim fades keep going.
    /// </summary>
    public void PauseTheGame()
    {
        if (Input.GetKeyDown(KeyCode.Escape) )
        {
            if (!gameIsPaused)
            {
                if (!phoneOpen)
                {
                    gameIsPaused = true;

                    if (Player.canInterract)
                    {
                        PlayerInteracting();
                    }

                    Time.timeScale = 0;

                    _pauseMenu.MusicOffOpenMenu();
                }
                else
                {
                    Debug.Log("You cannot pause while phone is open");
                }
            }
            else
            {
                UnpauseTheGame();
                _pauseMenu.MusicOnCloseMenu();
            }


        }
    }

    /// <summary>
    /// Calls PlayerInteracting without a check. If canInterract is already true, that call locks
    /// the camera again instead, and while looking closer it leaves everything locked.
    /// </summary>
    public void UnpauseTheGame()
    {

        gameIsPaused = false;
        PlayerInteracting();
        Time.timeScale = 1;


    }

    /// <summary>
    /// Sets the composite from code, then runs the same coroutine as CompositePost.
    /// </summary>
    public void CompositePostViaScript(PostComposite PC)
    {
        if (!Player.Posting)
        {
            Player.Posting = true;
        }
        Player.currentPostComp = PC;
        CompositePost();
    }

    /// <summary>
    /// The opening steps run only when the phone object is inactive. Interaction is locked in
    /// either case, provided the player can currently interact.
    /// </summary>
    private void ActivatePhone()
    {
        if (!_goPhone.activeSelf)
        {
            _goPhone.SetActive(true);
            _phoneScript.PostCompositeActivePanels();
            phoneOpen = true;
            if (!_depthOfField.active)
            {
                _depthOfField.active = true;
            }
            if (_goIconCamera.activeSelf) { _goIconCamera.SetActive(false); }
            if (_goSmallPhone.activeSelf) { PhoneIconOnOff(false); }

        }
        if (Player.canInterract)
        {
            PlayerInteracting();
        }

    }
    public void ClosePhone()
    {
        if (!makingPost)
        {
            _goPhone.SetActive(false);
            phoneOpen = false;
            // Depth of field stays on if a close look is still showing beneath the phone.
            if (!lookingCloser) { _depthOfField.active = false; }
            if (!_goIconCamera.activeSelf) { _goIconCamera.SetActive(true); }

            if (!Player.canInterract) //if cannot interract is active -> world is paused
            {
                PlayerInteracting();

            }
            if (!_goSmallPhone.activeSelf) { PhoneIconOnOff(true); }
        }
        else
        {
            Debug.Log("cannot close phone while making a post");
        }
    }

    /// <summary>
    /// Disables both look axes, player movement and the Footsteps component. Each part is changed
    /// only if it is not already in the target state.
    /// </summary>
    public void LockTheCamera()
    {
        if (_lookX.enabled)
        {
            _lookX.enabled = false;
        }
        if (_lookY.enabled)
        {
            _lookY.enabled = false;
        }
        if (_player.move)
        {
            _player.move = false;
            _player.GetComponent<Footsteps>().enabled = false;
        }

    }
    public void UnlockTheCamera()
    {
        if (!_lookX.enabled)
        {
            _lookX.enabled = true;
        }
        if (!_lookY.enabled)
        {
            _lookY.enabled = true;
        }
        if (!_player.move)
        {
            _player.move = true;
            _player.GetComponent<Footsteps>().enabled = true;
        }

    }
    public void ShowTheCursor()
    {
        CursorUI.cursorUi.Show();
        Cursor.lockState = CursorLockMode.None;
    }
    public void HideTheCursor()
    {
        CursorUI.cursorUi.Hide();
        Cursor.lockState = CursorLockMode.Locked;
    }

    /// <summary>
    /// Toggles Player.canInterract. Locking shows the cursor unless dialog is typing. Unlocking is
    /// skipped entirely while lookingCloser is true, so nothing else releases the camera until
    /// StopLookingCloser clears that flag.
    /// </summary>
    public void PlayerInteracting()
    {
        if (Player.canInterract)
        {
            Player.canInterract = false;
            LockTheCamera();
            if (!dialogCtrl.typing)
            {
                ShowTheCursor();

            }
        }
        else
        {
            if (!lookingCloser)
            {
                Player.canInterract = true;
                UnlockTheCamera();
                HideTheCursor();
            }

        }
        Debug.Log("Player interacting = " + Player.canInterract);
    }

    /// <summary>
    /// The pocket sound plays on every call, whether the icon is shown or hidden.
    /// </summary>
    private void PhoneIconOnOff(bool ON)
    {
        pocketSound.PlaySound(); 
        if(ON) { _goSmallPhone.SetActive(ON); }
        else { _goSmallPhone.SetActive(ON); }
        

    }



}
