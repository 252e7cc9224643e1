namespace Zenletia.Model
{
    /// <summary>
    /// Board data of a stage, handed to MapData.LoadMapData (Result.playMap); no member is read yet.
    /// </summary>
    public class PlayMap
    {
    }
}
