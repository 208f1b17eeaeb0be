/*
 * Holds the name, trash icon, score and background references for one ranking row.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 单个排名信息组件
/// </summary>
public class RankItemComponent : MonoBehaviour
{
    public Text textName;
    public Image imgTrash;
    public Text textScore;
    public Image imgBg;
}
