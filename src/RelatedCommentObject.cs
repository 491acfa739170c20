/*
 * Holds one inspector-set reference to a related comment object.
 */
using UnityEngine;

public class RelatedCommentObject : MonoBehaviour
{
    public GameObject RelatedCommentObj;
}
