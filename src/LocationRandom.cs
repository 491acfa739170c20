/*
 * Moves its object to a random point in a box of plus or minus each radius around the position it
 * had at Start, so repeated calls never drift from that centre; NatureSounds calls it before
 * attaching a sound there.
 */
using UnityEngine;

public class LocationRandom : MonoBehaviour
{
    [Header("values added both direction")]
    [SerializeField] private float radiusX;
    [SerializeField] private float radiusY;
    [SerializeField] private float radiusZ;

    private Vector3 normLoc;

    void Start()
    {
        normLoc = gameObject.transform.position;
    }

    public void ChangeLocation()
    {
        float x1 = normLoc.x - radiusX;
        float x2 = normLoc.x + radiusX;

        float y1 = normLoc.y - radiusY;
        float y2 = normLoc.y + radiusY;

        float z1 = normLoc.z - radiusZ;
        float z2 = normLoc.z + radiusZ;

        gameObject.transform.position = new Vector3(Random.Range(x1, x2), Random.Range(y1, y2), Random.Range(z1, z2));
    }
}
