/*
 * Holds one garbage item's type, display name, a flag that GarbageManager sets while the item is
 * being collected, and its name-label anchor.
 */
using UnityEngine;

public class Garbage : MonoBehaviour
{
    GarbageEnum e_garbageType;

    string str_garbageName;

    bool b_changeTime;
    public GarbageEnum E_garbageType { get => e_garbageType; set => e_garbageType = value; }
    public string Str_garbageName { get => str_garbageName; set => str_garbageName = value; }
    public bool B_changeTime { get => b_changeTime; set => b_changeTime = value; }
    public Transform Tf_name { get => tf_name; set => tf_name = value; }

    Transform tf_name;

}
