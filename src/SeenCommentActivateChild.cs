using UnityEngine;

public class SeenCommentActivateChild : MonoBehaviour
{
    //whenn player seens this, then bear reaction will be activated (child)
    ShowComment sc;
    // Start is called before the first frame update
    void Start()
    {
        // Cached once; the related comment object must carry a ShowComment when this starts.
        sc = GetComponent<RelatedCommentObject>().RelatedCommentObj.GetComponent<ShowComment>();
    }

    // Update is called once per frame
    void Update()
    {
        // The child is switched on but never switched off here, so it stays active once
        // bgInProcess has been true.
        if (sc.bgInProcess == true)
        {
            gameObject.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
