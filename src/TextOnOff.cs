/*
 * Blinks a UI Text by flipping its visibility every 32 frames, counted from each enable, so the
 * blink rate follows the frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextOnOff : MonoBehaviour
{
    private Text text;
    private bool state;
    private int timeStart;

    void OnEnable()
    {
        text = GetComponent<Text>();
        timeStart = 0;
    }

    void Update()
    {
        if(timeStart > 30)
        {
            timeStart = 0;
            text.enabled = state;
            state = !state;
        }
        else
        {
            timeStart++;
        }
    }
}
