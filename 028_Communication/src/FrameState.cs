/// <summary>
/// Four framing states: WaitStart, Recording, EndSuccess and SlipEsc, numbered 0 to 3.
/// </summary>
public enum FrameState
{
    WaitStart = 0,
    Recording = 1,
    EndSuccess = 2,
    SlipEsc = 3
};
