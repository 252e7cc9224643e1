namespace Zenletia.Model
{
    /// <summary>
    /// Catalogue data of one pet (Result.petMetas, keyed by petString).
    /// </summary>
    public class PetMeta
    {
        public int code { get; set; }

        public int order { get; set; }

        /// <summary>
        /// Skill numbers; each one's text is a key of Result.petSkillMetas.
        /// </summary>
        public int[] skill { get; set; }

        public int[] matchSkills { get; set; }

        public PET_GRADE grade { get; set; }

        public PET_TYPE type { get; set; }

        public PET_ACQUSITION[] acqusitions { get; set; }

        public long startDtm { get; set; }

        public long endDtm { get; set; }
    }
}
