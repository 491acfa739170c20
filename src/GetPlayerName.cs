/*
 * Once at start, it shows the first character's userProfName without its first seven characters in
 * this object's text, then disables itself; Remove throws if the name has fewer than seven
 * characters.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GetPlayerName : MonoBehaviour
{
    

    private void Start()
    {
        Characters _chars = GameController.gameCtrl.dialogCtrl.gameObject.GetComponent<Characters>();

        GetComponent<TextMeshProUGUI>().text = _chars.charList[0].userProfName.Remove(0, 7);
        this.enabled = false;
    }

}
