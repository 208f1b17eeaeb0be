/*
 * Keeps one scene loader alive across scene loads; Instance finds it or creates it on demand.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏场景管理类
/// </summary>
public class SceneController : MonoBehaviour
{
    private static SceneController _instance;

    public static SceneController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SceneController>();
            }
            if (_instance == null)
            {
                GameObject go = new GameObject("SceneController");
                _instance = go.AddComponent<SceneController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 设置只能由一个该类实例对象
    /// </summary>
    public virtual void Awake()
    {
        // A copy that differs from the stored instance destroys its own game object, leaving a
        // single survivor.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    public void LoadScene(string sceneName)
    {
        // Coroutines are stopped first because this object, and its coroutines, outlive the scene
        // load.
        StopAllCoroutines();
        SceneManager.LoadScene(sceneName);
    }
}
