using UnityEngine;

public class LookY : MonoBehaviour
{
    public float rotY;
    [SerializeField] private float _sensitivity = 2f;
    private float min = -75f;
    private float max = 75f;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        rotY += Input.GetAxis("Mouse Y") * _sensitivity;
        // Keeps pitch within 75 degrees up or down so the view cannot flip over.
        rotY = Mathf.Clamp(rotY, min, max);
        // Negated so that moving the mouse up looks up.
        transform.localEulerAngles = new Vector3(-rotY, 0f, 0f);
    }
}
