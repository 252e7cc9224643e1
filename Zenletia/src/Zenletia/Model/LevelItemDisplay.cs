/*
 * Flag marking whether a level item reward is new.
 */
using UnityEngine;

namespace Zenletia.Model
{
	public class LevelItemDisplay
	{
		public bool newReward;
	}
}
