/*
 * Lists per-stage level item rewards alongside allowStage, a single stage number.
 */
using System;
using System.Collections.Generic;

namespace Zenletia.Model
{
    public class LevelItemEvent
    {
        // Attribute : 各ステージの報酬情報
        public List<LevelItemResult> levelItemDetails;

        // Attribute : 受け取りが可能なステージ
        public int allowStage;
    }
}
