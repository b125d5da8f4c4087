// Stand-in for the on-screen joystick of the Joystick pack: its axes are set by whoever drives the
// game (the example's "joystick X Y" command), as a finger on the stick would.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public float Horizontal { get; set; }
    public float Vertical { get; set; }
}
