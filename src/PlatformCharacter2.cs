/*
 * The newer character movement's ground state, read in place of PlatformCharacter's when present.
 */
using UnityEngine;

public class PlatformCharacter2 : MonoBehaviour
{
    public bool onGround;
}
