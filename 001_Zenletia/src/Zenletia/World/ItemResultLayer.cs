using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The goods received (opened with the Goods). Nothing beyond the layer base is called yet.
    /// </summary>
    public class ItemResultLayer : LayerManager
    {
    }
}
