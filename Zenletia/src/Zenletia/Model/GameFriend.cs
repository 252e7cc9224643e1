/*
 * Holds one friend's display data, per-friend send and request permissions, stage progress,
 * costume and wake-up info; m_texPic is a public field for a loaded picture texture, kept apart
 * from the pictureUrl string.
 */
using UnityEngine;

namespace Zenletia.Model
{
    public class GameFriend
    {
        public string mid { get; set; }

        public string displayName { get; set; }

        public string pictureUrl { get; set; }

        public string statusMessage { get; set; }

        public bool enableHeartSend { get; set; }

        public bool enableGiftSend { get; set; }

        public bool enableHeartRequest { get; set; }

        public bool enableKeyRequest { get; set; }

        public int activeStage { get; set; }

        public string activeFrame { get; set; }
        
        public UserCostume costume { get; set; }

        public DormantWakeUpInfo dormantWakeUpInfo;

        public Texture2D m_texPic;
    }
}
