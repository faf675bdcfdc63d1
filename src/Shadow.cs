/*
 * Copies a target's position every frame, using either the player ball or this object's parent
 * platform. For platform shadows it also fixes the rotation at 120° about X.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
    private Transform target;

    public enum Target
    {
        player,
        platform,
    }

    public Target _targetType;
	void Start ()
    {
        if (_targetType == Target.player)
        {
            // Player.instance is set in Player's Awake, which runs before this Start.
            target = Player.instance.gameObject.transform;
        }
        
        if(_targetType==Target.platform)
        {
            target = transform.parent;
        }

    }
	
	// Update is called once per frame
	void Update ()
    {
        transform.position = target.position;

        if (_targetType == Target.platform)
        {
            // Resets the rotation every frame so platform shadows keep the same angle whatever the
            // parent does.
            transform.rotation = Quaternion.Euler(120, 0, 0);
        }
    }
}
