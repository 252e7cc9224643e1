/*
 * Holds a world number, its gathered star count and a list of GameFriend entries, with no logic of
 * its own.
 */
using System.Collections.Generic;

namespace Zenletia.Model
{
    public class WorldNavigateInfo
    {
        public WorldNavigateInfo()
        {
        }

        public int worldNum { get; set; }
        public int gatheredStars { get; set; }
        public List<GameFriend> gameFriends { get; set; }
    }

}
