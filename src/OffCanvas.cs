using UnityEngine;


public class OffCanvas : MonoBehaviour {
    public GameObject obj;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Pressing Q toggles obj on and off.
        if (Input.GetKeyDown("q"))
        {
            obj.SetActive(!obj.activeSelf);
        }
    }
}
