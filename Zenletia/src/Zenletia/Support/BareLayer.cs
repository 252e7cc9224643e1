namespace Zenletia.Support
{
    /// <summary>
    /// A layer whose screen the first commit only names: it shows when opened, so the back key
    /// closes it and the layer below works again. Its own contents are not held.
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
