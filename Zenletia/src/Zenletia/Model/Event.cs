namespace Zenletia.Model
{
    /// <summary>
    /// A server event. Write it as Zenletia.Model.Event: UnityEngine.Event and the namespace
    /// Zenletia.Event share the name.
    /// </summary>
    public class Event
    {
        public EventType eventType { get; set; }

        public bool active { get; set; }

        public long remainSeconds { get; set; }

        /// <summary>
        /// End time in server milliseconds (ServerTime.GetLeftTimeToEndTime).
        /// </summary>
        public long end { get; set; }

        public GoodsType goodsType { get; set; }

        public int amount { get; set; }
    }
}
