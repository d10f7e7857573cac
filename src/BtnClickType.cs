/// <summary>
/// Click sound of a UI button (UIAudio); cast straight to SoundType, so any other value a view stores is
/// the SoundType number of that sound. NONE is -1, which AudioManager reads as "no sound".
/// </summary>
public enum BtnClickType
{
    NONE = -1,
}
