using UnityEngine;

namespace Zenletia.Support
{
	/// <summary>
	/// This component does nothing yet.
	/// </summary>
	public class FrameRateAdjuster : MonoBehaviour
	{
		public FrameRateAdjuster()
		{
		}
		
		// Use this for initialization
		void Start()
		{
		}
	}
}
