/*
 * Holds a UI Text and a RectTransform for one name entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameItemComponent : MonoBehaviour 
{
    public Text textName;
    public RectTransform rectTf;
}
