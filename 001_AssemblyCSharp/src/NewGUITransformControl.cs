/*
 * Setters that tween callbacks or other scripts can call to change a RectTransform's scale,
 * anchored position and rotation; Start must have run first, because rectTransform is cached
 * there.
 */
using UnityEngine;

public class NewGUITransformControl : MonoBehaviour
{
    private RectTransform rectTransform;

    // Use this for initialization
    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void SetScale(Vector3 scale)
    {
        rectTransform.transform.localScale = scale;
    }

    public void SetScaleY(float scaleY)
    {
        // Sets X and Z scale to 1, so this undoes any scale set by SetScaleX.
        rectTransform.transform.localScale = new Vector3(1, scaleY, 1);
    }

    public void SetScaleX(float scaleX)
    {
        rectTransform.transform.localScale = new Vector3(scaleX, 1, 1);
    }

    public void SetPosRect(Vector3 pos)
    {
        rectTransform.anchoredPosition3D = pos;
    }

    public void SetPosRect(Vector2 pos)
    {
        rectTransform.anchoredPosition = pos;
    }

    public void SetRotation(Vector3 rot)
    {
        // The Euler angles are in degrees.
        rectTransform.transform.localRotation = Quaternion.Euler(rot);
    }
}
