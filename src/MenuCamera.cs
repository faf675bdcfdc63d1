/*
 * Moves the camera between the menu view and the play view while menu is true. Once startGame is
 * set, it lerps toward target and hands over to FallowCamera and the player when it arrives;
 * otherwise it lerps back toward targetMenu.
 */
using UnityEngine;

public class MenuCamera : MonoBehaviour
{
    public static MenuCamera instance;
    
    [HideInInspector]
    public bool startGame;

    public Transform target;
    public Transform targetMenu;

    [HideInInspector]
    public int distance;

    public float speed = 5;

    [HideInInspector] 
    public bool menu = true;

    bool blur;
    bool blurOne;

    public float speedBlur = 2;

    FallowCamera fallow;

    void Awake()
    {
        instance = this;
        fallow = GetComponent<FallowCamera>();
    }

    public static void SetStart(bool _set)
    {
        instance.startGame = _set;
    }
    void Update()
    {
        if(menu)
        {
            if(startGame)
            {
                transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * speed);
                transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, Time.deltaTime * speed);

                // The camera counts as arrived when its height is within 0.0004 above target. It
                // then enables following, starts the player and leaves menu mode, so the hand-over
                // runs once.
                if(transform.position.y <= target.position.y + 0.0004f)
                {
                    fallow.enabled = true;
                    Player.instance.StartGame(0);
                    menu = false;
                }
            }

            else
            {
                // Return speed is distance / 20 using integer division, with distance kept at 50
                // or more, so 50 gives 2 and 130 gives 6.
                if (distance < 50)
                {
                    distance = 50;
                }
                transform.position = Vector3.Lerp(transform.position, targetMenu.position, Time.deltaTime * (distance / 20));
                transform.rotation = Quaternion.Lerp(transform.rotation, targetMenu.rotation, Time.deltaTime * (distance / 20));
            }
        }

    }

    public void SetBlur(bool _active)
    {
    }
}
