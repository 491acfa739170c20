/*
 * Once, from Start, deactivates each non-null active object in _goHide, then activates each
 * non-null inactive object in _goShow. After that it destroys its own GameObject or, when destroy
 * is false, disables this component. Hiding runs before showing, so an object listed in both
 * arrays ends up active.
 */
using System.Collections;
using UnityEngine;

public class ShowAndHideGOs : MonoBehaviour
{
    public bool destroy = true;
    public Vector2 _waitTime = new Vector2(0f, 0.5f);
    [SerializeField] private GameObject[] _goHide;
    [SerializeField] private GameObject[] _goShow;
    public bool noWait = true;
    
    void Start()
    {
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        // noWait defaults to true, so _waitTime is ignored unless noWait is cleared.
        if(!noWait) {
            yield return new WaitForSeconds(Random.Range(_waitTime.x, _waitTime.y));
        }

        for (int i = 0; i < _goHide.Length; i++)
        {
            if (_goHide[i] != null && _goHide[i].activeSelf) {
                _goHide[i].SetActive(false);
            }
        }

        for (int i = 0; i < _goShow.Length; i++)
        {
            if (_goShow[i] != null && !_goShow[i].activeSelf) {
                _goShow[i].SetActive(true);
            }
        }
 
        if(destroy) {
            if(!noWait) yield return new WaitForSeconds(2f);
            Debug.Log("Destroy :: " + this.gameObject);
            // Destroy removes the whole GameObject this script sits on, along with its other
            // components.
            Destroy(this.gameObject);
        }
        else {
            enabled = false;
        }
    }
}
