namespace Zenletia.Model
{
    /// <summary>
    /// A skill of a pet, built on the client from PetSkillMeta.
    /// </summary>
    public class PetSkill
    {
        public PET_SKILL_TYPE skillType { get; set; }

        public string name { get; set; }

        public double baseFactor { get; set; }

        public double levelFactor { get; set; }

        /// <summary>
        /// A localisation term.
        /// </summary>
        public string description { get; set; }

        public string spriteName { get; set; }
    }
}
