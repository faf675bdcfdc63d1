/*
 * Bends materials by easing the shader floats "_X" and "_Y" toward random targets while
 * Player.instance.distance exceeds 200. After each 5 to 10 seconds spent past that distance,
 * Update draws new targets, then moves each value at speed units per second and writes it to every
 * material in _mat.
 */
using UnityEngine;
public class CurvedControls : MonoBehaviour
{
    [Range(-5,5)]
    public float _x;
    [Range(-3, 3)]
    public float _y;
    public Material[] _mat;
    public float speed = 1;
    private float targetX;
    private float targetY;
    /// <summary>
    /// Awake sets this, so it refers to the last instance that woke.
    /// </summary>
    public static CurvedControls instance;
    public float timer;
    /// <summary>
    /// This starts at 5, so the first new targets come 5 seconds after passing distance 200; until
    /// then both targets are 0.
    /// </summary>
    private float timerChange = 5;
    private float x;
    private float y;
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        for (int i = 0; i < _mat.Length; i++)
        {
            _mat[i].SetFloat("_X", 0);
            _mat[i].SetFloat("_Y", 0);
            _x = 0;
            _y = 0;
        }
    }
    public void SetStart()
    {
        // Flattens but keeps targetX/targetY, so easing resumes toward the old targets while
        // distance exceeds 200.
        Start();
    }
    void Update()
    {
        if (Player.instance.distance > 200)
        {
            if (timer>timerChange)
            {
                timer = 0;
                timerChange = Random.Range(5f, 10f);
                targetX = Random.Range(-5f, 5);
                // Integer overload, so targetY is a whole number from -3 to 2.
                targetY = Random.Range(-3, 3);
            }
            else
            {
                timer += Time.deltaTime;
            }
            // The sign of the target sets the direction: a positive target only raises _x, and any
            // other target only lowers it. With targetX at 2 and _x at 4, _x stays at 4.
            if (targetX > 0)
            {
                if (_x < targetX)
                {
                    // One step can pass the target by up to Time.deltaTime * speed.
                    _x += Time.deltaTime * speed;
                    for (int i = 0; i < _mat.Length; i++)
                    {
                        _mat[i].SetFloat("_X", _x);
                    }
                }
            }
            else
            if (_x > targetX)
            {
                _x -= Time.deltaTime * speed;
                for (int i = 0; i < _mat.Length; i++)
                {
                    _mat[i].SetFloat("_X", _x);
                }
            }
            if (targetY > 0)
            {
                if (_y < targetY)
                {
                    _y += Time.deltaTime * speed;
                    for (int i = 0; i < _mat.Length; i++)
                    {

                        _mat[i].SetFloat("_Y", _y);
                    }
                }
            }
            else
            if (_y > targetY)
            {
                _y -= Time.deltaTime * speed;
                for (int i = 0; i < _mat.Length; i++)
                {

                    _mat[i].SetFloat("_Y", _y);
                }
            }
        }
    }
}
