/*
 * Keeps its object across scene loads and holds a static LoadGame flag.
 */
using UnityEngine;

public class LoadOrNewGame : MonoBehaviour
{
    public static bool LoadGame;

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
