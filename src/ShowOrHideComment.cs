/*
 * After a random delay between _waitTime.x and _waitTime.y seconds, sets a show rule on the
 * related ShowComment and calls ShowMoment. One second later it disables this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowOrHideComment : MonoBehaviour
{
    [SerializeField]
    private Vector2 _waitTime = new Vector2(0f, .5f);

    bool posted=false;    

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(WaitAndPost());
    }

    IEnumerator WaitAndPost()
    {
        yield return new WaitForSeconds(Random.Range(_waitTime.x,_waitTime.y));
        
        ShowComment sc= GetComponent<RelatedCommentObject>().RelatedCommentObj.GetComponent<ShowComment>();
        sc.showRule = "WAITmin";
        sc.showRuleBool = false;
        sc.ShowMoment();
        yield return new WaitForSeconds(1);
        this.enabled = false;
    }       
}
