/*
 * Moves a platform each frame after Visible(true) has been called. Rotate swings local z back and
 * forth between rightRot and leftRot, or spins in one direction when full is set; Position slides
 * local x between leftPos and rightPos. Start makes the platform invisible, which also disables
 * its animators.
 */
using UnityEngine;

public class Platfotm : MonoBehaviour
{

    public Type _type;

    public bool full;
    public VectorRotate _typeRotate;

    [Header("Rotate")]
    public float speedRotation = 5f;
    public int leftRot = 30;
    public int rightRot = -30;

    float zRot;
    bool reverseRot;

    [Header("Position")]
    public float speedPosition = 5f;
    public int leftPos = -5;
    public int rightPos = 5;

    float xPos;
    bool reversePos;

    bool visible;

    public Animator[] _anim;

    void Start()
    {
        Visible(false);
    }
    void Update()
    {
        if (visible)
        {
            if (_type == Type.Rotate)
            {
                if (!full)
                {
                    // Euler z is reported from 0 to 360, so angles above 180 are shifted down; 330
                    // becomes -30 and can then match rightRot.
                    float currentZ = transform.localEulerAngles.z;
                    if (currentZ > 180)
                    {
                        currentZ -= 360;
                    }
                    if (reverseRot)
                    {
                        zRot = currentZ - Time.deltaTime * speedRotation;
                    }
                    else
                    {
                        zRot = currentZ + Time.deltaTime * speedRotation;
                    }
                    // Bounds are tested on the truncated angle, so -30.6 counts as -30. Reaching
                    // rightRot turns the motion upward, and reaching leftRot turns it downward;
                    // motion starts upward.
                    if ((int)zRot == rightRot)
                    {
                        reverseRot = false;
                    }
                    if ((int)zRot == leftRot)
                    {
                        reverseRot = true;
                    }
                }
                else
                {
                    if (_typeRotate == VectorRotate.Left)
                    {
                        // Full mode applies no wrap and no bounds: Left lowers z each frame and
                        // Right raises it.
                        zRot = transform.localEulerAngles.z - Time.deltaTime * speedRotation;
                    }
                    if (_typeRotate == VectorRotate.Right)
                    {
                        zRot = transform.localEulerAngles.z + Time.deltaTime * speedRotation;
                    }

                    print("rotate " );
                }

                transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y, zRot);
            }

            if (_type == Type.Position)
            {
                // Motion starts toward negative x. Reaching rightPos sends it down and reaching
                // leftPos sends it up, again tested on the truncated value.
                if (!reversePos)
                {
                    xPos = transform.localPosition.x - Time.deltaTime * speedPosition;
                }
                else
                {
                    xPos = transform.localPosition.x + Time.deltaTime * speedPosition;
                }
                if ((int)xPos == rightPos)
                {
                    reversePos = false;
                }
                if ((int)xPos == leftPos)
                {
                    reversePos = true;
                }
                transform.localPosition = new Vector3(xPos, transform.localPosition.y, transform.localPosition.z);
            }
        }
    }


    /// <summary>
    /// Sets whether Update moves the platform and enables or disables every Animator in _anim to
    /// match.
    /// </summary>
    public void Visible(bool _visible)
    {
        visible = _visible;
        if(_anim.Length != 0)
        {
            for (int i = 0; i < _anim.Length; i++)
            {
                _anim[i].enabled = _visible;
            }
        }
    }


    public enum Type
    {
        None,
        Rotate,
        Position
    }

    public enum VectorRotate
    {
        Left,
        Right
    }
}
