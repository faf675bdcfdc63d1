/*
 * Rebuilds target from the direct children, in order, whenever the editor draws gizmos.
 */
using UnityEngine;

public class ListChild : MonoBehaviour {

	public Transform[] target;
	void OnDrawGizmos()
	{
		int counter = 0;
		target = new Transform[transform.childCount];
		foreach (Transform child in transform)
		{
			target[counter++] = child;
		}
	}
}
