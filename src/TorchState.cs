/// <summary>
/// Stages of lighting a torch: off, lighting, lighting done, on.
/// </summary>
public enum TorchState
{
    LightOff,
    Lighting,
    LightingEnd,
    LightOn
}
