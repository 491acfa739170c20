using UnityEngine;
/// <summary>
/// Sets the wave and normal speeds on this renderer's material instance.
/// </summary>
public class WaterAnim : MonoBehaviour
{
    float _waveSpeed = 15f, _normalSpeed = 0.2f;
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("setting vave speed");
        // Renderer.material gives this object its own material instance, so other objects with the
        // same material are unaffected.
        Material mat = gameObject.GetComponent<Renderer>().material;
        mat.SetFloat("WaveSpeed", _waveSpeed);
        mat.SetFloat("NormalSpeed", _normalSpeed);
    }

}
