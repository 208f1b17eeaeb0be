using UnityEngine;

/// <summary>
///  An EasyTouch fingertip.
/// </summary>
public class Finger {
	// Known informed
	public int 	fingerIndex;			// Index 
	/// <summary>
	/// Total number of fingers touching, unlike fingerIndex, which identifies this finger.
	/// </summary>
	public int 	touchCount;				// Finger count
	public Vector2 startPosition ;		// Pos start
	public Vector2 complexStartPosition;	// Complex start position
	public Vector2 position ;			// Pos
	public Vector2 deltaPosition ;		// Delta pos
	public Vector2 oldPosition;			// Old position 
	public int 	tapCount;				// Tap count
	public float deltaTime;				// Delta Time
	public TouchPhase phase ;			// Phase
	public EasyTouch.GestureType gesture;	// Gesture
	
	// Extended values allow to avoid extra calls in EasyTouch
	public GameObject pickedObject;			// Picked object under first touch
	public Camera pickedCamera;				// Camera that view the touch
	/// <summary>
	/// Starts false, so the camera counts as non-GUI until this is set.
	/// </summary>
	public bool  isGuiCamera=false;					// Is that camera GUI ?
}
