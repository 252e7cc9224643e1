/*
 * Contract for SNS friend queries: it is given an ISNS instance in Initialize, and each request
 * reports its result through a callback.
 */
using Zenletia.Model;
using System;

namespace Zenletia.Support.SNS_
{
	/// <summary>
	/// SNS 친구 interface
	/// </summary>
	public interface ISNSFriend
	{
		void Initialize( ISNS sns );
		/// <summary>
		/// The list is paged by pageNo and pageSize.
		/// </summary>
		void RequestFriendList( int pageNo, int pageSize, Action<Result> onResult );
		void RequestGameFriends( int pageNo, int pageSize, Action<GameFriendContainer> onResponse );
		void RequestFriendUserIds( Action<bool, string> onResponse );
		void RequestStarRanking( bool currentRanking, Action<StarRankingInfo> onResponse );
	}
}
