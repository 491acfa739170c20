/*
 * Holds a list of per-object like counts, each with a name, a current count and a total.
 */
using System.Collections.Generic;
using UnityEngine;

public class LikeAmounts : MonoBehaviour
{

    public List<LikeGO> likeInfos = new List<LikeGO>();

    public class LikeGO
    {
        public string goName = "";
        public int likesNow;
        public int likesTotal;
    }
}
