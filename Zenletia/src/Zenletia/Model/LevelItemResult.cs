using System;

namespace Zenletia.Model
{
    public class LevelItemResult
    {
        // Attribute : ステージ番号
        public int stage;

        // Attribute : 報酬の付きペア数
        public int rewardPet;

        // Attribute : 報酬のグッズタイプ
        public GoodsType rewardGoodsType;

        // Attribute : 報酬のグッズの数
        public int rewardAmount;

        /// <summary>
        /// Optional second reward for the stage.
        /// </summary>
        public GoodsType rewardSubGoodsType;

        public int rewardSubAmount;

        // Attribute : 取得済みを表す
        public bool receive;
    }
}
