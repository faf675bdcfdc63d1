/*
 * Keeps the camera behind the Player-tagged object along world -Z at a set height, aimed
 * heightCamera above it, and hides masked objects that block the view until the line is clear
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class FallowCamera:MonoBehaviour
{
	[HideInInspector]
	public Transform target;
	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float heightOffset = 1.0f;
	Camera cameraMain;
	public float heightCamera;
	float wantedHeight;
	public float currentRotation ;
	float startHeight;
	float startDistance;
	public float speed;
	Player _player;
	public Vector3 offset;
	public LayerMask _mask;
	List<Renderer>_rendererPlatform = new List<Renderer>();
	void Awake () {
		cameraMain = GetComponent<Camera>();
		target = GameObject.FindGameObjectWithTag("Player").transform;
		_player = target.gameObject.GetComponent<Player>();
		startHeight = height;
		startDistance = distance;

	}
	public void Height(){
		height = startHeight;
	}
	void Update()
	{
			
		// The linecast only detects a blocker, and the 10-unit forward raycast picks whose child
		// renderers get hidden; they are appended every blocked frame, so the list can hold
		// duplicates until cleared.
		if(Physics.Linecast(transform.position, target.position,_mask))
		{
			RaycastHit hit;
			if(Physics.Raycast(transform.position,transform.forward,out hit,10,_mask))
			{
				Renderer[] renderers = hit.collider.GetComponentsInChildren<Renderer>();
				for (int i = 0; i < renderers.Length; i++) 
					_rendererPlatform.Add(renderers[i]);
				for (int i = 0; i < _rendererPlatform.Count; i++) 
					_rendererPlatform[i].enabled = false;
			}
		}
		else
		{
			for (int i = 0; i < _rendererPlatform.Count; i++) 
				_rendererPlatform[i].enabled = true;
			_rendererPlatform.Clear();
		}

		
		wantedHeight = target.position.y + height;
		transform.position = target.position;
		// The offset follows world Z, not the target's facing: a target at z 50 with distance 10
		// puts the camera at z 40.
		transform.position -= Vector3.forward * distance;
		transform.position = new Vector3(transform.position.x, wantedHeight , transform.position.z);
		transform.LookAt(new Vector3(target.position.x,target.position.y + heightCamera,target.position.z));
	}
}
