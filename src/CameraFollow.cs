/*
 * Subscribes in Start and unsubscribes in OnDestroy, so no handler of a destroyed camera stays in
 * EventCenter's static table. The position is copied in LateUpdate, after the frame's Update calls
 * have moved the target.
 */
using UnityEngine;

/// <summary>
/// 相机跟随玩家：收到开始跟随事件后，相机的 x、y 保持在玩家位置，z 不变
/// </summary>
public class CameraFollow : MonoBehaviour
{
    private Transform tfTarget;

    private void Start()
    {
        EventCenter.AddListener<Transform>(EGameEvent.eGameEvent_StartUpdateCamera, StartUpdateCamera);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<Transform>(EGameEvent.eGameEvent_StartUpdateCamera, StartUpdateCamera);
    }

    void StartUpdateCamera(Transform target)
    {
        tfTarget = target;
    }

    private void LateUpdate()
    {
        if (tfTarget == null)
            return;
        transform.position = new Vector3(tfTarget.position.x, tfTarget.position.y, transform.position.z);
    }
}
