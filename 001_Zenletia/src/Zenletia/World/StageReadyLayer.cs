using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// The popup before a stage starts (the prefab "StageReady_Layer"), owner of the item buttons.
    /// Nothing beyond the layer base is called yet.
    /// </summary>
    public class StageReadyLayer : LayerManager
    {
    }
}
