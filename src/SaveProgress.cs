/*
 * When the game has been loaded, saves it after waitTime seconds, then waits for any save in
 * progress to finish before destroying this object or only disabling the component.
 */
using System.Collections;
using UnityEngine;

public class SaveProgress : MonoBehaviour
{
    public float waitTime;
    public bool destroy = true;

    private void Start()
    {
        StartCoroutine(SaveIE());
    }

    private IEnumerator SaveIE()
    {
        if (LoadTheGame.loaded)
        {
            yield return new WaitForSeconds(waitTime);
            SaveTheGame.saveGame.SaveGame();
        }

        yield return new WaitForSeconds(0.1f);

        // Checked once per frame, so this also waits out a save it did not start.
        while (SaveTheGame.saveGame.saving)
        {
            yield return null;
        }

        if (destroy)
        {
            Debug.Log("Destroy :: " + gameObject);
            Destroy(gameObject); /* Destroy this gameobject */
        }

        enabled = false;
    }
}
