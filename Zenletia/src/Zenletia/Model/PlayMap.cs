namespace Zenletia.Model
{
    /// <summary>
    /// Board data of a stage, handed to MapData.LoadMapData (Result.playMap).
    /// </summary>
    public class PlayMap
    {
        /// <summary>
        /// The time limit in seconds.
        /// </summary>
        public int time { get; set; }

        /// <summary>
        /// The clear condition as it is shown.
        /// </summary>
        public string condition { get; set; }

        /// <summary>
        /// The larger board, drawn smaller in the stage popup.
        /// </summary>
        public bool expandMap { get; set; }

        /// <summary>
        /// A beginner stage, where no start item can be used.
        /// </summary>
        public bool beginner { get; set; }

        /// <summary>
        /// The tower obstacle stands on the board.
        /// </summary>
        public bool obstacle { get; set; }

        /// <summary>
        /// The block codes, indexed [depth][row][column]; 0 is an empty cell.
        /// </summary>
        public int[][][] map { get; set; }
    }
}
