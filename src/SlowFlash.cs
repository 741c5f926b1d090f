using UnityEngine;
using UnityEngine.UI;

public class SlowFlash : MonoBehaviour
{
    public bool ShouldBlink;
    public float Interval = 0.5f;

    float Timer;

    // While ShouldBlink, the text is shown and hidden by turns, each for Interval seconds.
    void Update()
    {
        if (!ShouldBlink)
        {
            return;
        }
        Timer += Time.deltaTime;
        if (Timer >= Interval)
        {
            Timer = 0;
            Text text = GetComponent<Text>();
            text.enabled = !text.enabled;
        }
    }
}
