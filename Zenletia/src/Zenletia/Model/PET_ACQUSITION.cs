namespace Zenletia.Model
{
    /// <summary>
    /// How a pet can be obtained (Pet.acqusitions, PetMeta.acqusitions); no member is named.
    /// </summary>
    public enum PET_ACQUSITION
    {
    }
}
