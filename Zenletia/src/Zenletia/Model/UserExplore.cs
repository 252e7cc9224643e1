using System.Collections.Generic;

namespace Zenletia.Model
{
    /// <summary>
    /// The user's expeditions: end time and lucky points per slot grade, and the pets sent.
    /// </summary>
    public class UserExplore
    {
        public List<UserExplorePet> userExplorePet { get; set; }

        /// <summary>
        /// Server milliseconds; 0 when nothing runs in the slot.
        /// </summary>
        public long bronzeEndTime { get; set; }

        public long silverEndTime { get; set; }

        public long goldEndTime { get; set; }

        public double bronzeLucky { get; set; }

        public double silverLucky { get; set; }

        public double goldLucky { get; set; }
    }
}
