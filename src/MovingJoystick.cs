using UnityEngine;

public class MovingJoystick
{
	public string joystickName;						// Name of the joystick
	public Vector2 joystickAxis;						// Value of the Joystick
	public Vector2 joystickValue;
	public EasyJoystick joystick;						// Joystick reference
	
	/// <summary>
	/// Convert the axis of joystick to an angle.
	/// </summary>
	/// <param name='inDegree'>
	/// Return the angle in degrees instead of radians.
	/// </param>
	public float Axis2Angle(bool inDegree=true)
	{
		// Atan2(x, y) measures clockwise from the up axis: (1,0) gives 90 degrees and (0,1) gives
		// 0.
		float value = Mathf.Atan2(joystickAxis.x,joystickAxis.y);
		if (inDegree)
		{
			return value * Mathf.Rad2Deg;
		}
		return value;
	}
}
