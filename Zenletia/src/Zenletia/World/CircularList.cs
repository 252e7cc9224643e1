/*
 * Wraps a List<T> with a cursor that loops at both ends. Next and Prev move the cursor and return
 * the item there. NextPeek and PrevPeek return the neighbour without moving it.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Zenletia.World
{
	//==========================================================================
	// CIRCULAR LIST

	public class CircularList<T> : List<T>
	{
		/// <summary>
		/// Cursor position, starting at 0. SetIndex stores it without a range check.
		/// </summary>
		private int _index;

		//----------------------------------------------------------------------
		// CONSTRUCT

		public CircularList()
		{
		}

		//----------------------------------------------------------------------
		// PUBLIC

		public T Current()
		{
			return this[_index];
		}

		public T Next()
		{
			_index ++;
			// Wraps past the end, so with Count 3 an index of 2 steps to 0.
			if (_index > (Count-1)) {
				_index = 0;
			}
			return this[_index];
		}

		public T NextPeek()
		{
			int ni = _index + 1;
			if (ni > (Count-1)) {
				ni = 0;
			}
			return this[ni];
		}

		public T Prev()
		{
			_index --;
			if (_index < 0) {
				_index = Count-1;
			}
			return this[_index];
		}

		public T PrevPeek()
		{
			int pi = _index - 1;
			if (pi < 0) {
				pi = Count-1;
			}
			return this[pi];
		}

		public void SetIndex(int index)
		{
			_index = index;
		}
	}
}
