namespace Zenletia.Model
{
    /// <summary>
    /// What a treasure gives at one level: a skill value, and goods or a pet as a level reward.
    /// </summary>
    public class TreasureEffect
    {
        public int level { get; set; }

        public TreasureSkillType skillType { get; set; }

        public double val { get; set; }

        // GridItemForTreasureFragment reads UNDEFINED as "no goods".
        public GoodsType goodsType { get; set; } = GoodsType.UNDEFINED;

        // GridItemForTreasureFragment reads -1 as "no pet".
        public int pet { get; set; } = -1;
    }
}
