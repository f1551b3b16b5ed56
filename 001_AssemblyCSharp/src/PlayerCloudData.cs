/*
 * Empty MonoBehaviour component with no fields or behaviour of its own.
 */
using Parse;
using UnityEngine;

public class PlayerCloudData : MonoBehaviour {
	
}
