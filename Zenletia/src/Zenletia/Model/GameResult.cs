using System;
using System.Collections.Generic;

namespace Zenletia.Model
{
    /// <summary>
    /// Outcome of one finished stage as returned by the server; any reward field may be null when
    /// not granted.
    /// </summary>
    public class GameResult
    {
        public bool cleared { get; set; }

        public int score { get; set; }

        public int petScore { get; set; }

        public int clearCoin { get; set; }

        public int clearGradeCoin { get; set; } 

        public int petCoin { get; set; }

        public int clearGrade { get; set; }

        // Attribute : 新しいランキングに登録したかどうか 
        public bool rankUp { get; set; }

        public List<Ranking> friendRankings { get; set; }

        // Attribute : 今回のスコアのベストランキング 
        public Ranking bestRanking { get; set; }

        // Attribute : 次のステージが開通したかどうか
        public bool nextStageOpen { get; set; }

        // Attribute : 表敬 or ライバル取得プレゼント
        public GameFriend companion { get; set; }

        // Attribute : 1位ランキングに登録したかどうか
        public bool becameTopRanker { get; set; }

        // Attribute : 初クリアかどうか
        public bool firstClear { get; set; }

        // Attribute : マスターNPCへのギフト
        public Goods masterGift { get; set; }

        // Attribute : ArriveStageでクリアした時の報酬. IDはステージ.
        public StageReward stageArriveReward { get; set; }

        // Attribute : ステージ特別ギフト
        public StageSpecialGift specialGift { get; set; }

        // Attribute : ゲート解放got
        public bool gateOpenAvailable { get; set; }

        // Attribute : ペアシェア報酬
        public Goods companionShareReward { get; set; }

        // Attribute : 一位シェア報酬
        public Goods topRankShareReward { get; set; }

        // Attribute : ランクアップシェア報酬
        public Goods rankupShareReward { get; set; }

        /// <summary>
        /// Reward for clearing a challenge stage; null when none was given.
        /// </summary>
        public Goods challengeStageClearReward;

        public Goods challengeWorldClearReward;

        // Attribute : トレジャーゲームリザルト: 宝箱
        public TreasurePieceResult treasurePieceResult;

        // Attribute : トレジャーゲームリザルト: 宝箱報酬
        public List<Goods> treasureRewards;

        // Attribute : トレジャーゲームリザルト: 宝玉 
        public int treasureScore;

        // Attribute : トレジャーゲームリザルト: コイン
        public int treasureCoin;

        // Attribute : 商品登録
        public Dictionary<string, List<Product>> itemProducts { get; set; }

        // Attribute : 期間限定ペアガチャ
        public List<LimitedSale> limitedSales { get; set; }

        // Attribute : クエストワールド初クリアかどうか
        public bool questWorldFirstCleared { get; set; }

        // Attribute : クエストワールドクリア時の報酬タイプ
        public RewardType questWorldClearRewardType { get; set; }

        // Attribute: クエストワールドクリア時の報酬Goods
        public GoodsType questWorldClearGoodsType { get; set; }

        // Attribute: クエストワールドクリア時の報酬Goods個数
        public int questWorldClearGoodsAmount { get; set; }

        // Attribute: ボスステージクリア時の報酬
        public BossStageReward bossStageReward { get; set; }

        /// <summary>
        /// True only on the first clear of a boss stage.
        /// </summary>
        public bool bossFirstClear;

        // Attribute: ステージクリア時のコスチューム獲得情報
        public int costumeScore;
        /// <summary>
        /// Coin gained from the worn costume, alongside costumeScore.
        /// </summary>
        public int costumeCoin;

        // Attribute: 勲章の獲得した情報
        public int medalPoint;

        // Attribute: 期間イベント初クリア報酬
        public List<Goods> firstClearEventRewards;
    }
}
