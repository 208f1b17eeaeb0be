/// <summary>
/// MonoBehaviour 单例：查找或创建的规则、Init 和 Awake 都沿用 MonoSingleton。
/// </summary>
public class UnitySingleton<T> : MonoSingleton<T> where T : MonoSingleton<T>
{
    public static T Instance
    {
        get
        {
            return instance;
        }
    }
}
