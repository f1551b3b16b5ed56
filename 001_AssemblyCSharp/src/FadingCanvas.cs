using UnityEngine;

public class FadingCanvas : MonoBehaviour
{
    public float delay;
    public float time = 1f;

    // Use this for initialization
    private void Start()
    {
        // Fades in from 0 to 100 through a SetAlpha receiver on this same object.
        iTween.ValueTo(gameObject,
            iTween.Hash("from", 0, "to", 100, "delay", delay, "time", time, "onupdate", "SetAlpha", "onupdatetarget",
                gameObject, "easetype", iTween.EaseType.easeOutCirc));
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
