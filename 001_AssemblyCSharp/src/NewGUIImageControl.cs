/*
 * Lets tweens drive a UI Image: SetAlpha takes a 0–100 value and stores it as a fraction of the
 * colour's alpha, and SetX and SetY move the local position one axis at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewGUIImageControl : MonoBehaviour
{
    private Image img;

    // Use this for initialization
    private void Start()
    {
        img = GetComponent<Image>();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void SetAlpha(float alpha)
    {
        // SetAlpha may run before Start, so it fetches the Image itself.
        if (img == null)
            img = GetComponent<Image>();
        Color c = img.color;
        c.a = alpha/100;
        img.color = c;
    }

    public void SetY(float y)
    {
        Vector3 v = img.rectTransform.localPosition;
        v.y = y;
        img.rectTransform.localPosition = v;
    }

    public void SetX(float x)
    {
        Vector3 v = img.rectTransform.localPosition;
        v.x = x;
        img.rectTransform.localPosition = v;
    }
}
