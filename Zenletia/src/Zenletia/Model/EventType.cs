namespace Zenletia.Model
{
    /// <summary>
    /// Kind of a server event (Event.eventType). Write it as Model.EventType: UnityEngine has an
    /// EventType too.
    /// </summary>
    public enum EventType
    {
        TREASURE_BOX_EXPOSE,
        TREASURE_BOX_GOLD,
        TREASURE_BOX_SILVER,
        MARKET_REVIEW,
    }
}
