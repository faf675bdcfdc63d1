/*
 * Drives a rolling ball: FixedUpdate steers and pushes it along the axes of the surface it last
 * touched, and Update caps its speed, tracks distance from the start, feeds map generation and the
 * UI, and spends crystals on a boost while both steering inputs are held. Update does all of this
 * only when the main camera carries a FallowCamera component. Collision callbacks keep the current
 * surface, the airborne flag and a continue point up to date. Touching a "Crash" object after
 * passing 20 km/h hides the ball, spawns a broken-ball prefab and reports a loss two seconds
 * later. SetStartPos, StartGame and SetCountinue reset or resume a run, and SetCountinue adds a
 * blinking spell during which crashes are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by PurchaseBall and Shadow; the last Player to wake is the one they
    /// see.
    /// </summary>
    public static Player instance;

    private Rigidbody rb;

    public float speed;

    [HideInInspector]
    public Transform lastCollision;

    /// <summary>
    /// Only OnCollisionStay sets this, so SetCountinue needs at least one such contact first.
    /// </summary>
    private Transform continuePoint;

    /// <summary>
    /// Set by any OnCollisionExit and cleared by the next OnCollisionStay; while it is true
    /// FixedUpdate gives no forward push.
    /// </summary>
    public bool air;

    private Vector3 startPos;
    [HideInInspector]
    public int distance;

    private FallowCamera fallowCamera;
    [HideInInspector]
    public bool left;
    [HideInInspector]
    public bool right;

    /// <summary>
    /// Forward push per FixedUpdate is power × Time.deltaTime; with a 0.02 s step and 50 that is 1.
    /// </summary>
    public float power = 50f;
    public float powerControl = 100f;

    /// <summary>
    /// Speed cap in km/h; the crystal boost lifts it to 150 and Update bleeds it back down.
    /// </summary>
    public float maxSpeed = 70f;
    /// <summary>
    /// Lets the new-record panel appear once per run; StartGame re-arms it.
    /// </summary>
    private bool record = true;
    /// <summary>
    /// km/h per second by which a boosted maxSpeed falls.
    /// </summary>
    private float powerOff = 22f;

    /// <summary>
    /// A crash only counts after the ball has gone faster than 20 km/h since the last reset, so a
    /// contact at standstill does not end the run.
    /// </summary>
    private bool crashArmed;

    private float defaultMaxSpeed;

    public GameObject trail;

    public Light _light;

    private TrailEnd[] _trail;

    private GameObject destroyBall;

    private Renderer _renderer;

    /// <summary>
    /// Index 0 is the normal material and index 1 the transparent one; _NotCrash alternates between
    /// them.
    /// </summary>
    private Material[] _mat= new Material[2];

    private GameObject objCrash;

    /// <summary>
    /// True while _NotCrash runs; OnCollisionEnter ignores crashes then.
    /// </summary>
    private bool notCrash;

    private SphereCollider col;

    /// <summary>
    /// The next distance at which the colour changes, stepping 80, 160, 240 and so on.
    /// </summary>
    private int nextColorDistance=80;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        startPos = transform.position;
        fallowCamera = Camera.main.GetComponent<FallowCamera>();
        // Kept so the boost decay in Update knows the normal cap to fall back towards.
        defaultMaxSpeed = maxSpeed;

        _trail = trail.GetComponentsInChildren<TrailEnd>();

        _renderer = GetComponent<Renderer>();

        SetBall();

        // The child adds a second, non-trigger sphere of the same size to the rigidbody, so the
        // ball stays solid while _NotCrash makes the main collider a trigger. What it touches on
        // the Water layer is set by the layer collision matrix.
        GameObject _child = new GameObject("ChildCollider");
        _child.transform.SetParent(gameObject.transform);
        _child.transform.localPosition = Vector3.zero;
        col = GetComponent<SphereCollider>();
        
        SphereCollider _childCollider = _child.AddComponent<SphereCollider>();
        _childCollider.radius = col.radius;
        _childCollider.material = col.material;
        _childCollider.center = col.center;
        _child.layer = LayerMask.NameToLayer("Water");

    }

    /// <summary>
    /// Loads the material, its transparent twin, the mesh and the light colour for the saved "Ball"
    /// index. _mat is filled only here.
    /// </summary>
    public void SetMaterial()
    {
        _renderer.material = Resources.Load("Material/Ball_" + PlayerSave.GetInt("Ball")) as Material;
        _mat[0] = _renderer.material;
        _mat[1] = Resources.Load("Material/Transparent/Ball_" + PlayerSave.GetInt("Ball")) as Material;
        gameObject.GetComponent<MeshFilter>().mesh = MainMenu.instance.meshBall[PlayerSave.GetInt("Ball")];
        _light.color = MainMenu.instance.emmissionLight[PlayerSave.GetInt("Ball")];
    }

    /// <summary>
    /// Loads the crash prefab for the current ball; PurchaseBall.BuyBall calls this again after a
    /// purchase.
    /// </summary>
    public void SetBall()
    {
        objCrash = Resources.Load("DestroyBalls/ball_" + PlayerSave.GetInt("Ball")) as GameObject;
    }

    /// <summary>
    /// Parks the ball at the start with physics frozen and its main collider off; StartGame turns
    /// both back on.
    /// </summary>
    public void SetStartPos()
    {
        GetComponent<SphereCollider>().enabled = false;
        transform.position = startPos;
        rb.isKinematic = true;
        crashArmed = false;
        _renderer.enabled = true;
        if (destroyBall != null)
        {
            Destroy(destroyBall);
        }
    }

    public void SetCountinue()
    {
        GetComponent<SphereCollider>().enabled = true;
        rb.isKinematic = true;
        // Places the ball 1.5 units above the last valid platform so it drops onto it.
        transform.position = continuePoint.transform.position + new Vector3(0, 1.5f, 0);
        // Passing the current distance keeps the run going; this is also where the rigidbody stops
        // being kinematic.
        StartGame(distance);
        // Disarms crashes after StartGame, so the ball must pass 20 km/h again before a crash
        // counts.
        crashArmed = false;
        GameController.ContinueTimer();
        _renderer.enabled = true;
        if (destroyBall != null)
        {
            Destroy(destroyBall);
        }
        StartCoroutine(_NotCrash());
    }

    public void StartGame(int startDistance)
    {
        GetComponent<SphereCollider>().enabled = true;
        distance = startDistance;
        rb.isKinematic = false;
        record = true;
    }

    IEnumerator Lose()
    {
        // The two-second wait lets the broken-ball effect and sound play before the loss screen
        // opens.
        yield return new WaitForSeconds(2f);
        MainMenu.instance.Lose(true);
    }

    /// <summary>
    /// Blinks for 11 waits of 0.27 s, about 2.97 s, with the main collider as a trigger. It starts
    /// on the transparent material, flips after each wait and ends on the normal material.
    /// </summary>
    IEnumerator _NotCrash()
    {
        notCrash = true;
        _renderer.material = _mat[1];
        col.isTrigger = true;
        yield return new WaitForSeconds(0.27f);
        _renderer.material = _mat[0];
        yield return new WaitForSeconds(0.27f);
        _renderer.material = _mat[1];
        yield return new WaitForSeconds(0.27f);
        _renderer.material = _mat[0];
        yield return new WaitForSeconds(0.27f);
        _renderer.material = _mat[1];
        yield return new WaitForSeconds(0.27f);
        _renderer.material = _mat[0];
        yield return new WaitForSeconds(0.27f);
        _renderer.material = _mat[1];
        yield return new WaitForSeconds(0.27f);
        _renderer.material = _mat[0];
        yield return new WaitForSeconds(0.27f);
        _renderer.material = _mat[1];
        yield return new WaitForSeconds(0.27f);
        _renderer.material = _mat[0];
        yield return new WaitForSeconds(0.27f);
        _renderer.material = _mat[1];
        yield return new WaitForSeconds(0.27f);
        notCrash = false;
        col.isTrigger = false;
        _renderer.material = _mat[0];
    }

	void FixedUpdate ()
    {
        
        // No force is applied until the ball has touched something.
        if (lastCollision != null)
        {
            // A "Controll" value of 1 means buttons: left and right push along the surface's side
            // axis, scaled by SensivityButton.
            if(PlayerSave.GetInt("Controll")==1)
            {
                if (left)
                {
                    rb.AddForce(-lastCollision.right * powerControl * Time.deltaTime * PlayerSave.GetFloat("SensivityButton"));
                }

                if (right)
                {
                    rb.AddForce(lastCollision.right * powerControl * Time.deltaTime * PlayerSave.GetFloat("SensivityButton"));
                }
            }
            else if(!Application.isEditor)
            {
                // Accelerometer mode tilts along world X rather than the surface axis and is
                // skipped in the editor.
                rb.AddForce(new Vector3(Input.acceleration.x, 0, 0) * powerControl * Time.deltaTime * PlayerSave.GetFloat("Sensivity"));
            }

            if (!air)
            {    
                rb.AddForce(lastCollision.forward * Time.deltaTime * power);
            }
        }

    }

    void Update()
    {
        if (fallowCamera)
        {
            // m/s × 3.6 gives km/h.
            speed = rb.velocity.magnitude * 3.6f;

            if (speed > maxSpeed)
            {
                // Clamps the velocity while keeping its direction. For example, a cap of 70 km/h
                // gives 70 / 3.6 ≈ 19.44 m/s.
                rb.velocity = (maxSpeed/ 3.6f) * rb.velocity.normalized;
            }

            if (speed > 20)
            {
                crashArmed = true;
            }

            distance = (int)Vector3.Distance(startPos, transform.position);
            UIMenu.instance.textDistance.text = distance.ToString() + " " + LocalizationManager.GetWord("m");
            GameController.instance.MapInstance(distance);

            if(distance>nextColorDistance)
            {
                GameController.instance.RandomColor();
                nextColorDistance += 80;
            }

            // The banner needs a stored best above 2 m and shows at most once per run.
            if (distance > PlayerSave.GetInt("Distance" + MainMenu.instance.typeGame) && PlayerSave.GetInt("Distance" + MainMenu.instance.typeGame)>2 && record)
            {
                print("new record");
                UIMenu.instance.panelNewRecord.SetActive(true);
                record = false;
            }

            if (PlayerSave.GetInt("Crystal") > 0)
            {
                // Holding both inputs sets the cap to 150, adds an extra push and costs one
                // crystal on every frame it is held.
                if (left && right)
                {
                    maxSpeed = 150;
                    rb.AddForce(lastCollision.forward * Time.deltaTime * power);
                    PlayerSave.SetInt("Crystal", PlayerSave.GetInt("Crystal") - 1);
                    UIMenu.GetGameCrystal();

                    if (!trail.activeSelf)
                    {
                        trail.SetActive(true);
                    }                    

                    if(PlayerSave.GetInt("tutotrial")==0 && UIMenu.instance.panelTut_1.activeSelf)
                    {
                        UIMenu.instance.panelTut_1.GetComponent<Animator>().SetBool("rev", true);
                        PlayerSave.SetInt("tutotrial", 1);
                    }

                }
                else
                {
                    // The decay runs only while speed is more than 3 km/h above the default cap,
                    // so maxSpeed can stay above defaultMaxSpeed once the ball slows. From 150
                    // down to 70 takes about 80 / 22 ≈ 3.6 s.
                    if (speed-3 > defaultMaxSpeed)
                    {
                        maxSpeed -= Time.deltaTime * powerOff;
                    }
                    if (trail.activeSelf)
                    {
                        for (int i = 0; i < _trail.Length; i++)
                        {
                            _trail[i].enabled = true;
                        }
                    }
                }

            }
            else
            {
                if (speed-3 > defaultMaxSpeed)
                {
                    maxSpeed -= Time.deltaTime * powerOff;
                }

                if (trail.activeSelf)
                {
                    for (int i = 0; i < _trail.Length; i++)
                    {
                        _trail[i].enabled = true;
                    }
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.gameObject.CompareTag("Crash") && crashArmed && !notCrash)
        {
            // Spawns the broken ball only once; SetStartPos and SetCountinue destroy it and clear
            // the way for the next one.
            if (destroyBall == null)
            {
                destroyBall = Instantiate(objCrash, transform.position, transform.rotation);
            }
            GetComponent<AudioSource>().Play();
            _renderer.enabled = false;
            rb.isKinematic = true;
            StartCoroutine(Lose());
            GetComponent<SphereCollider>().enabled = false;
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        lastCollision = collision.collider.gameObject.transform;
        air = false;

        // The collider's parent must carry a Platfotm component; platforms of type Position never
        // become a continue point.
        if (collision.collider.gameObject.CompareTag("LastPlarform") && collision.collider.gameObject.transform.parent.gameObject.GetComponent<Platfotm>()._type != Platfotm.Type.Position)
        {
            continuePoint = collision.collider.gameObject.transform;
        }

        if (collision.collider.gameObject.CompareTag("Jump"))
        {
            // "Jump" surfaces add half the normal push on every contact frame, on top of
            // FixedUpdate's push.
            rb.AddForce(lastCollision.forward * Time.deltaTime * (power / 2));
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        air = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Unlike a crash, a "Lose" trigger ends the run at once, with no delay.
        if (other.gameObject.CompareTag("Lose"))
        {
            MainMenu.instance.Lose(true);
        }

        // Reaching "Win" opens the pause panel with the distance and a win line, and hides its
        // resume button.
        if(other.gameObject.CompareTag("Win"))
        {
            MainMenu.instance.Pause(true);
            UIMenu.instance.textDistacePause.text = distance.ToString() +" " +LocalizationManager.GetWord("m")+ Environment.NewLine + LocalizationManager.GetWord("Win");
            GameObject resumeButton = UIMenu.instance.panelPause.transform.Find("ButtonResume").gameObject;
            resumeButton.SetActive(false);
        }
    }

}
