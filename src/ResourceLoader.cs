/*
 * Wraps Resources.Load: Load instantiates the loaded prefab under parent and returns the copy,
 * while the sprite and audio methods return the asset itself.
 */
using UnityEngine;

/// <summary>
/// 资源加载工具类
/// </summary>
public class ResourceLoader : Singleton<ResourceLoader>
{
    /// <summary>
    /// 加载预制体并实例化到 parent 下
    /// </summary>
    public GameObject Load(string path, Transform parent)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        return GameObject.Instantiate(prefab, parent);
    }

    public Sprite LoadSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    public AudioClip LoadAudioClip(string path)
    {
        return Resources.Load<AudioClip>(path);
    }
}
