namespace Zenletia.Model
{
    /// <summary>
    /// A pet of the catalogue, built on the client by PetInspector from PetMeta and PetSkillMeta.
    /// </summary>
    public class Pet
    {
        public int num { get; set; }

        public int order { get; set; }

        public string petString { get; set; }

        public PET_GRADE grade { get; set; }

        public PetSkill[] petSkills { get; set; }

        public PetSkill[] matchSkills { get; set; }

        public PET_TYPE type { get; set; }

        public PET_ACQUSITION[] acqusitions { get; set; }

        public long startDtm { get; set; }

        public long endDtm { get; set; }
    }
}
