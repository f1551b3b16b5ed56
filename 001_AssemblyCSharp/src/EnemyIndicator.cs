/*
 * Keeps a fixed pool of screen-edge markers, built at Start from the first child, and hands out
 * their slots by index. An inactive copy is a free slot: GetIndicatorIdx activates the first free
 * one, SetIndicatorPos moves it toward the tracked object and ResetIndicator frees it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyIndicator : MonoBehaviour 
{
	public int count;
	public GameObject mainCamera;
	GameObject[] indicators;

	void Start () 
	{
		GameObject indicator = transform.GetChild (0).gameObject;
		indicators = new GameObject[count];
		for (int i = 0; i < count; i++) 
		{
			
			// Each copy is placed beside the template and starts inactive, so all count slots
			// begin free.
			GameObject copy = GameObject.Instantiate (indicator) as GameObject;
			copy.transform.SetParent(indicator.transform.parent);
			copy.GetComponent<RectTransform>().anchoredPosition = indicator.GetComponent<RectTransform>().anchoredPosition;
			copy.transform.localScale = Vector3.one;
			copy.transform.eulerAngles = Vector3.zero;
			indicators[i] = copy;
			copy.SetActive(false);
		}
	
	}

	public int GetIndicatorIdx()
	{
		for (int i = 0; i < count; i++) 
		{
			if (!indicators[i].activeSelf) 
			{
				indicators[i].SetActive(true);
				return i;
			}
		}
		return -1;
	}

	public void SetIndicatorPos(GameObject obj, int idx)
	{
		RectTransform parent = transform as RectTransform;
		Vector3 pos = mainCamera.GetComponent<Camera>().WorldToViewportPoint(obj.transform.position);
		Vector2 RelativePixelPos = new Vector2(pos.x * parent.sizeDelta.x - parent.sizeDelta.x * 0.5f, pos.y * parent.sizeDelta.y - parent.sizeDelta.y * 0.5f); 
		
		// Clamps to the panel with a 30-pixel inset: on an 800-wide panel, an x of 560 becomes
		// 370.
		RelativePixelPos.x = RelativePixelPos.x < -parent.sizeDelta.x*0.5f ? -parent.sizeDelta.x*0.5f+30 : RelativePixelPos.x;
		RelativePixelPos.x = RelativePixelPos.x > parent.sizeDelta.x*0.5f ? parent.sizeDelta.x*0.5f-30 : RelativePixelPos.x;
		RelativePixelPos.y = RelativePixelPos.y < -parent.sizeDelta.y*0.5f ? -parent.sizeDelta.y*0.5f+30 : RelativePixelPos.y;
		RelativePixelPos.y = RelativePixelPos.y > parent.sizeDelta.y*0.5f ? parent.sizeDelta.y*0.5f-30 : RelativePixelPos.y;
		// A negative z means the object is behind the camera, so its marker is pinned to the
		// bottom edge.
		if(pos.z < 0)
		{
			RelativePixelPos.y = -parent.sizeDelta.y*0.5f+30;
		}
		indicators[idx].GetComponent<RectTransform>().anchoredPosition = RelativePixelPos;

	}

	public void ResetIndicator(int idx)
	{
		indicators[idx].SetActive(false);
	}
	
	void Update () 
	{
	}
}
