using System.Collections.Generic;

namespace Zenletia.Model
{
    /// <summary>
    /// The user's grade and the rankings of one stage.
    /// </summary>
    public class StageStatus
    {
        public int clearGrade { get; set; }

        public Ranking bestRanking { get; set; }

        public List<Ranking> friendRankings { get; set; }
    }
}
