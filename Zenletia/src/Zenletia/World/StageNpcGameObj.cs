/*
 * Shows a costume object in the stage's NPC slot, chosen by a world type that SetNPC stores in a
 * static field shared by every instance. Awake removes existing children, and Start attaches the
 * costume with whatever worldType holds then, so SetNPC must run before Start to have an effect.
 */
using UnityEngine;
using Zenletia.Support;

namespace Zenletia.World
{
	public class StageNpcGameObj : UnityEngine.MonoBehaviour
	{
		private static string worldType;

		void Awake ()
		{
				NGUITools.DestroyChildren(transform);
		}

		// Use this for initialization
		void Start ()
		{
			GameObject go = CostumeInspector.instance.AttachCostumeObjectById(gameObject, "wm_catch",
				worldType, new Vector3(0f, 0f, 0f), new Vector3(100f, 100f, 1.0f), null);
			if (go != null) {
				go.transform.localPosition = new Vector3 (-82f, -37f, 0.0f);
			}
		}

		public void SetNPC(int stageNum)
		{
			// If neither world check passes, worldType keeps its previous value.
			if (ZenleTiaUtils.IsNormalWorld ()) {
				worldType = WorldInitializer.instance.FindWolrdType (stageNum).ToString ();
			} else if (ZenleTiaUtils.IsQuestWorld ()) {
				worldType = "1";
			}
		}
	}
}
