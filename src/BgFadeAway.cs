/*
 * Fades the attached UI image to transparent frame by frame and then destroys its game object. The
 * alpha is kept in a copy of the colour taken in Start, and that copy is written back to the image
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class BgFadeAway : MonoBehaviour
{
    Image img;
    Color color;

    void Start()
    {
        Debug.Log("starting to fade bg!!");
        img = gameObject.GetComponent<Image>();
        color = img.color;
    }

    // Update is called once per frame
    void Update()
    {
        if (color.a > 0.01)
        {
            // Above 0.95, alpha loses 0.2·dt of itself per frame, which makes a slow start. Below
            // that it loses 3·dt, which is about 5% per frame at 60 fps.
            if (color.a < 0.95)
            {
                color.a = Mathf.Lerp(color.a, 0, 3 * Time.deltaTime);

                img.color = color;
                return;
            }
            else
            {
                color.a = Mathf.Lerp(color.a, 0, 0.2f * Time.deltaTime);

                img.color = color;
                return;
            }


        }
        else
        {
            color.a = 0;
            img.color = color;
            Destroy(gameObject);
        }

    }
}
