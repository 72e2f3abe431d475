// 进入游戏场景的来源
public enum StartSource
{
    /// <summary>
    /// MainScene is the zero value, so an unset StartSource reads as MainScene.
    /// </summary>
    MainScene,
    Teleport
}
