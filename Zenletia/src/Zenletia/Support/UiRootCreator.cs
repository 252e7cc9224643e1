using UnityEngine;

namespace Zenletia.Support
{
	/// <summary>
	/// A scene object that builds the scene's "UI Root" from the prefab of that name in its bundle.
	/// </summary>
	public abstract class UiRootCreator : MonoBehaviour
	{
		public abstract string GetAssetBundleName();

		private void Awake()
		{
			GameObject prefab = AssetBundleManager.instance.LoadFrom<GameObject>(GetAssetBundleName(), "UI Root");
			GameObject root = Instantiate(prefab);
			root.name = "UI Root";
		}
	}
}
