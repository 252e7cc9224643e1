namespace Zenletia.Model
{
    /// <summary>
    /// Pet type; collabo pets are offered only inside their start/end window.
    /// </summary>
    public enum PET_TYPE
    {
        NORMAL,
        COLLABO,
    }
}
