// Stand-in for Joystick and FixedJoystick (Joystick Pack asset, global namespace): no touch input; Horizontal and
// Vertical are set by a test.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public float Horizontal { get; set; }
    public float Vertical { get; set; }
}

public class FixedJoystick : Joystick
{
}
