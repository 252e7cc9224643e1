using Zenletia.Support;

namespace Zenletia.World
{
    /// <summary>
    /// Base of the popups of the world map. Initialize only prepares the layer (the base's
    /// Initialize); a subclass fills its content and then calls Show itself.
    /// </summary>
    public abstract class WorldPopupLayer : LayerManager
    {
        /// <summary>
        /// Slides the layer in with the layer base's default show.
        /// </summary>
        protected virtual void Show()
        {
            base.Show(null, null, false);
        }

        /// <summary>
        /// Hides the top layer, which is this popup, also while it is still opening (as the gift
        /// shop closes itself on an empty store).
        /// </summary>
        protected virtual void Close()
        {
            SceneManager.instance.onPlayAnim = false;
            SceneManager.instance.HideLayer(null);
        }
    }
}
