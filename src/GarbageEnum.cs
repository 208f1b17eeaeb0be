/// <summary>
/// 垃圾类型，名字与 TrashEnum 相同，按名字比较
/// </summary>
public enum GarbageEnum
{
    Recyclable,
    Dry,
    Wet,
    Harmful,
}
