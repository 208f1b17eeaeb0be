/// <summary>
/// 游戏事件类型
/// </summary>
public enum EGameEvent
{
    /// <summary>
    /// Each value is a key in EventCenter's table; a key's listeners and broadcasts must use the
    /// same argument types.
    /// </summary>
    eGameEvent_GameOver,
    eGameEvent_TenScondTip,
    /// <summary>
    /// Carries the Transform that CameraFollow then tracks.
    /// </summary>
    eGameEvent_StartUpdateCamera,
    eGameEvent_GarbagePosChange,
    eGameEvent_PlayerPosChange,
    eGameEvent_Resurgence,
    eGameEvent_ImmediatelyResurgence,
    eGameEvent_UIAdjustCamera,
    eGameEvent_UIBeAttackShow,
    eGameEvent_UIKillShow,
    eGameEvent_UIResurgenceShow,
    eGameEvent_UIRewardShow,
    eGameEvent_UISettleShow,
    eGameEvent_UITipShow,
    eGameEvent_UIUpdateGarbageNamePos,
    eGameEvent_UIUpdatePlayerAISign,
    eGameEvent_UIUpdatePlayerNamePos,
    eGameEvent_UIUpdateRankInfo,
}
