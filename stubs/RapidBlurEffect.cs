// Stand-in for the RapidBlurEffect camera image effect: nothing is drawn here, so only its
// enabled flag, which the game turns on behind its panels, is kept.
using UnityEngine;

public class RapidBlurEffect : MonoBehaviour
{
}
