/*
 * A lazily created singleton that survives scene loads and holds one countdown; StartTimer sets
 * the count and restarts a coroutine that lowers it once per second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zenletia.Model
{
	public class LeftChallengeTime : MonoBehaviour
	{
		private static LeftChallengeTime _instance = null;

		public static LeftChallengeTime instance
		{
			get
			{
				if( null == _instance )
				{
					GameObject inst = new GameObject( "LeftChallengeTime" );
					_instance = inst.AddComponent<LeftChallengeTime>();
					DontDestroyOnLoad( inst );
				}
				
				return _instance;
			}
		}

		private int _leftSecs = 0;


		public void StartTimer( int leftSecs )
		{
			_leftSecs = leftSecs;
			// Stopping the named coroutine first keeps only a single countdown running when the
			// timer is restarted.
			StopCoroutine( "_UpdateLeftSecs" );
			StartCoroutine( "_UpdateLeftSecs" );
		}

		public int LeftSecs
		{
			get {
				return _leftSecs;
			}
		}

		private IEnumerator _UpdateLeftSecs()
		{
			// The count drops before each wait, so StartTimer(3) reads 2 at once, then 1, 0 and
			// -1, and is reset to 0 when the loop ends.
			while( 0 <= _leftSecs )
			{
				-- _leftSecs;
				yield return new WaitForSeconds( 1.0f );
			}

			_leftSecs = 0;
			StopCoroutine( "_UpdateLeftSecs" );
		}
	}
}
