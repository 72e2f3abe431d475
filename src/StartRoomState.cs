// 开始房间的进度
public enum StartRoomState
{
    NoTorch,    // 还没拿到房间1的火把
    GetTorch,   // 拿到了火把，还没点亮房间2
    GamePlay    // 正常游戏
}
