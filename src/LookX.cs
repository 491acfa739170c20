using UnityEngine;

public class LookX : MonoBehaviour
{
    private float mX;
    public Vector3 newRot;
    [SerializeField] private float _sensitivity = 2f;


    // Start is called before the first frame update
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
        //MouseLook
        mX = Input.GetAxis("Mouse X");
        // Yaw accumulates in newRot. Other code must change newRot, not the transform, or its
        // rotation is overwritten here.
        newRot.y += mX * _sensitivity;
        transform.localEulerAngles = newRot;

    }
}
