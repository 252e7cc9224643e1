namespace Zenletia.Model
{
    /// <summary>
    /// Catalogue data of one pet skill (Result.petSkillMetas, keyed by skill number).
    /// </summary>
    public class PetSkillMeta
    {
        public PET_SKILL_TYPE skillType { get; set; }

        public double baseFactor { get; set; }

        public double levelFactor { get; set; }
    }
}
