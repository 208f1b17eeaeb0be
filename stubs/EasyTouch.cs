// Stand-in for EasyTouch's joystick (EasyJoystick) and gesture types (EasyTouch.GestureType):
// no touch screen here, so the console host's "stick X Y" command sets the joystick's axis.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
    /// <summary>The stick's direction, each axis in -1..1; zero when released.</summary>
    public Vector2 JoystickAxis;
}

public class EasyTouch : MonoBehaviour
{
    public enum GestureType { Tap, Drag, Swipe, None }
}
