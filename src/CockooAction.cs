/*
 * Runs a one-time switch when the Trigger on this object becomes active. The idle animators and
 * their audio are turned off, and the active animator and sound start. One second later a post
 * group appears and this whole object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CockooAction : MonoBehaviour
{
    [SerializeField]
    private Animator _animOn;
    [SerializeField]
    private Animator _animOff;
    [SerializeField]
    private Animator _animOff2;
    [SerializeField]
    private AudioSource _asOff;
    [SerializeField]
    private AudioSource _as;
    [SerializeField]
    private GameObject _goPostGrp;

    private Trigger _t;
    private bool start;

    // Start is called before the first frame update
    void Start()
    {
        _t = GetComponent<Trigger>();
        
    }
    // Update is called once per frame
    void Update()
    {
        // start stops the coroutine from launching again on later frames while triggerActive stays
        // true.
        if (_t.triggerActive && !start)
        {
            start = true;
            StartCoroutine(GoIE());
        }
    }

    IEnumerator GoIE()
    {
        _animOff.enabled = false;
        _animOff2.enabled = false;
        _asOff.enabled = false;
        _asOff.gameObject.SetActive(false);
        _animOn.enabled = true;
        _as.Play();

        yield return new WaitForSeconds(1f);
        _goPostGrp.SetActive(true);

        Debug.Log ("Destroy :: " + gameObject);
        Destroy(gameObject);
    }
}
