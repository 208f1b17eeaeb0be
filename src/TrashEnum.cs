/// <summary>
/// 垃圾桶类型，顺序与 GameDefine.NAME_TRASH 和 Trash 图集一致
/// </summary>
public enum TrashEnum
{
    Recyclable,
    Dry,
    Wet,
    Harmful,
}
