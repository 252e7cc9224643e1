namespace Zenletia.Model
{
    /// <summary>
    /// The product that opens one pet slot of an expedition grade.
    /// </summary>
    public class ExplorePetSlotPrice
    {
        public int no { get; set; }

        public string productId { get; set; }
    }
}
