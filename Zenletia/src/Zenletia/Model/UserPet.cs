namespace Zenletia.Model
{
    /// <summary>
    /// A pet the user owns or has equipped.
    /// </summary>
    public class UserPet
    {
        /// <summary>
        /// The pet code; -1 marks an empty slot.
        /// </summary>
        public int pet { get; set; }

        public int level { get; set; }

        public bool active { get; set; }
    }
}
