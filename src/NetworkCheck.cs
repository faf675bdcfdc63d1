/*
 * Global connectivity flags, both true by default; MainMenu.OpenType reads network.
 */
using UnityEngine;

public class NetworkCheck : MonoBehaviour
{
    public static bool networkCheck = true;
    public static bool network = true;
}
