/*
 * Zooms the main camera in on start: iTween eases a value from 5 to 0 over two seconds, added to
 * the initial field of view.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ZoomIn : MonoBehaviour
{
	public float fov;

	public ZoomIn()
	{
	}

	public virtual void Start()
	{
		iTween.ValueTo(base.gameObject, iTween.Hash("time", 2f, "delay", 0f, "from", 5f, "to", 0f, "onupdate", "HandleZoomUpdate", "easetype", "easeOutCubic"));
		fov = Camera.main.fieldOfView;
	}

	public virtual void Update()
	{
	}

	public virtual void HandleZoomUpdate(float size)
	{
		Camera.main.fieldOfView = fov + size;
	}

	public virtual void Main()
	{
	}
}
