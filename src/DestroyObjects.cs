/*
 * On start, a coroutine may wait a random time, destroys each non-null object in the list, and
 * then either destroys its own GameObject (after two more seconds when waiting is on) or disables
 * this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyObjects : MonoBehaviour
{
    [SerializeField] private GameObject[] _goToDestroy;
    public bool destroy = true;
    public Vector2 _waitTime = new Vector2(0, 0.5f);
    public bool noWait = true;

    void Start()
    {
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        if (!noWait)
        {
            // With the default range of (0, 0.5), this waits between zero and half a second.
            yield return new WaitForSeconds(Random.Range(_waitTime.x, _waitTime.y));
        }

        for (int i = 0; i < _goToDestroy.Length; i++)
        {
            if (_goToDestroy[i] != null)
            {
                Debug.Log("Destroy :: " + _goToDestroy[i]);
                Destroy(_goToDestroy[i]);
            }
        }

        if (destroy)
        {
            if (!noWait)
            {
                yield return new WaitForSeconds(2f);
            }
            Debug.Log("Destroy :: " + this.gameObject);
            Destroy(this.gameObject);
        }
        else
        {
            enabled = false;
        }
    }
}
