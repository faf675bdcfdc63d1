/*
 * Draws the attached BoxCollider's size as a white wire box in the editor, placed, rotated and
 * scaled with the object's transform.
 */
using UnityEngine;

public class DrawBox : MonoBehaviour {
	BoxCollider box;
	void OnDrawGizmos()
	{
		
		box = GetComponent<BoxCollider>();
		
		Matrix4x4 rotationMatrix = Matrix4x4.TRS(transform.position, transform.rotation,
		                                         transform.lossyScale);
		Gizmos.matrix = rotationMatrix;
		
		Gizmos.color = Color.white;
		Gizmos.DrawWireCube(Vector3.zero, box.size);
	}
}
