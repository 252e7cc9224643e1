using UnityEngine;
using System;

namespace Zenletia.Model
{
    /// <summary>
    /// Data handed back when a stage starts; gameKey identifies the play for the later result.
    /// </summary>
    public class GameStartResult
    {
        // Attribute : ゲーム鍵
        public string gameKey { get; set; }

        // Attribute : 残り時間ブロック使用可能かどうか
        public bool timeBlockEnable { get; set; }

        // Attribute : 宝箱の種類
        public TreasureBoxType treasureBoxType;

        // Attribute : 個数確認ステージ演出の時に僅少で追加した削除可能なブロック数
        public int difficultyRemovableBlocks;

        // Attribute : マスターNPC Easy演出の時に削除されたペア数
        public int masterNpcRemovablePairs;

        // Attribute : ゲーム開始と同時にEasyアイテム使用
        public bool usedEasyItem;

        // Attribute : ゲーム開始と同時に+3アイテム使用
        public bool usedPlus3SecItem;
    }
}
