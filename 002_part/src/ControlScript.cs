/*
 * Handles mouse clicks on this object by acting on the Animator or skin of another object, chosen
 * by the action string. "ready" toggles the isReady bool; each attack action fires its trigger
 * only while isReady is true; the skin actions load a texture from Resources onto the first three
 * materials. Start must run first to cache the Animator.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ControlScript : MonoBehaviour
{
	public GameObject @object;

	private Animator animator;

	public string action;

	public ControlScript()
	{
	}

	public virtual void Start()
	{
		// Cached once; the target must carry an Animator, or every click that reads it fails.
		animator = (Animator)@object.GetComponent(typeof(Animator));
	}

	public virtual void OnMouseDown()
	{
		SkinnedMeshRenderer skinnedMeshRenderer = null;
		Texture texture = null;
		if (action == "ready")
		{
			if (animator.GetBool("isReady"))
			{
				animator.SetBool("isReady", false);
			}
			else
			{
				animator.SetBool("isReady", true);
			}
		}
		// Attacks are ignored until a "ready" click has set isReady to true.
		if (action == "attack" && animator.GetBool("isReady"))
		{
			animator.SetTrigger("attack1");
		}
		if (action == "attack2" && animator.GetBool("isReady"))
		{
			animator.SetTrigger("attack2");
		}
		if (action == "attack3" && animator.GetBool("isReady"))
		{
			animator.SetTrigger("attack3");
		}
		if (action == "attack4" && animator.GetBool("isReady"))
		{
			animator.SetTrigger("attack4");
		}
		if (action == "attack5" && animator.GetBool("isReady"))
		{
			animator.SetTrigger("attack5");
		}
		if (action == "skin_skeleton")
		{
			Debug.Log("tes");
			skinnedMeshRenderer = (SkinnedMeshRenderer)@object.GetComponent(typeof(SkinnedMeshRenderer));
			texture = (Texture)Resources.Load("Materials/ROBO03_SKULL", typeof(Texture));
			if (texture == null)
			{
				Debug.Log("null");
			}
			// The renderer needs at least three materials; a null texture is still assigned after
			// logging.
			skinnedMeshRenderer.materials[0].mainTexture = texture;
			skinnedMeshRenderer.materials[1].mainTexture = texture;
			skinnedMeshRenderer.materials[2].mainTexture = texture;
		}
		if (action == "skin_goku")
		{
			Debug.Log("tes");
			skinnedMeshRenderer = (SkinnedMeshRenderer)@object.GetComponent(typeof(SkinnedMeshRenderer));
			texture = (Texture)Resources.Load("Materials/ROBO02_MONKEY", typeof(Texture));
			if (texture == null)
			{
				Debug.Log("null");
			}
			skinnedMeshRenderer.materials[0].mainTexture = texture;
			skinnedMeshRenderer.materials[1].mainTexture = texture;
			skinnedMeshRenderer.materials[2].mainTexture = texture;
		}
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
