/*
 * One page of friends: start and count describe the slice held in gameFriends, and total gives the
 * full size.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zenletia.Model
{
    public class GameFriendContainer
    {
        public int start { get; set; }

        public int count { get; set; }

        public int total { get; set; }

        public List<GameFriend> gameFriends { get; set; }
    }
}
