/*
 * Describes one world and its stages as plain data objects filled through public setters, with
 * helpers that look up stages by number and read the string flags. Stages are searched linearly in
 * list order and the first match wins; these helpers throw if stages is null. ShallowCopy gives
 * the copy its own list of copied Stage objects, while Position objects and strings stay shared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenletia.Model
{
    public class WorldInfo
    {
        public WorldInfo()
        {
        }

        public int num { get; set; }
        public int worldType { get; set; }
        public int positionOrder { get; set; }
        public int orderInSameWorld { get; set; }
        public string textureName1 { get; set; }
        public string textureName2 { get; set; }
        public string textureCompName1 { get; set; }
        public string textureCompName2 { get; set; }
        public string hasGate { get; set; }
        public List<Stage> stages { get; set; }
        public string isFirstWorld { get; set; }
        public string isLastWorld { get; set; }
        public Model.Position position1 { get; set; }
        public Model.Position position2 { get; set; }
        public Model.Position gatePosition { get; set; }

        public bool IsExistStageNum(int stageNum)
        {
            foreach (Stage stage in stages)
            {
                if (stage.num == stageNum)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the exact, case-sensitive text "true" counts; null, empty, "True" or anything else
        /// gives false. IsLastWorld and HasGate follow the same rule.
        /// </summary>
        public bool IsFirstWorld()
        {
            if (string.IsNullOrEmpty(isFirstWorld))
            {
                return false;
            }

            if (isFirstWorld.Equals("true"))
            {
                return true;
            }
            return false;
        }

        public bool IsLastWorld()
        {
            if (string.IsNullOrEmpty(isLastWorld))
            {
                return false;
            }

            if (isLastWorld.Equals("true"))
            {
                return true;
            }
            return false;
        }

        public bool HasGate()
        {
            if (string.IsNullOrEmpty(hasGate))
            {
                return false;
            }

            if (hasGate.Equals("true"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the list position of the first stage with that number, shifted up by one when
        /// positionOrder is 1. For stages numbered 10, 11 and 12, stage 11 gives 1, or 2 with
        /// positionOrder 1; a missing number gives -1 either way.
        /// </summary>
        public int GetStageIndex(int stageNum)
        {
            int index = 0;
            foreach (Stage stage in stages)
            {
                if (stage.num == stageNum)
                {
                    if (positionOrder == 1)
                    {
                        return index + 1;
                    }
                    return index;
                }
                index++;
            }
            return -1;
        }

        public Stage GetStage(int stageNum)
        {
            for (int i = 0; i < stages.Count; i++)
            {
                if (stages[i].num == stageNum)
                {
                    return stages[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Copies every field, then swaps in a new list of per-stage copies, so changes to the
        /// copy's list or Stage fields leave the source alone; Position instances remain shared.
        /// </summary>
        public WorldInfo ShallowCopy()
        {
            WorldInfo info = MemberwiseClone() as WorldInfo;
            info.stages = new List<Model.Stage>();
            stages.ForEach(delegate(Stage s)
            {
                info.stages.Add(s.ShallowCopy());
            });
            return info;
        }
    }

    public class Stage
    {

        public Stage()
        {
        }

        public int num { get; set; }
        public Model.Position position { get; set; }

        public Stage ShallowCopy()
        {
            // MemberwiseClone copies num and the position reference, so both Stages share one
            // Position.
            return MemberwiseClone() as Stage;
        }
    }

    public class Position
    {
        public Position()
        {
        }

        public double x { get; set; }
        public double y { get; set; }

        public Vector3 GetPosition()
        {
            // The double coordinates are narrowed to float, and z is fixed at 0.
            return new Vector3((float)x, (float)y, 0);
        }
    }

}
