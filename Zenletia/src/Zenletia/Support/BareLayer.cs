namespace Zenletia.Support
{
    /// <summary>
    /// A layer with no contents of its own: it shows when opened, so the back key closes it and
    /// the layer below works again.
    /// </summary>
    public class BareLayer : LayerManager
    {
        public override void Initialize(params object[] param)
        {
            base.Initialize(param);
            Show();
        }
    }
}
