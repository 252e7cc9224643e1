/*
 * Gives the UiRootCreator base the asset-bundle name "loading".
 */
namespace Zenletia.Loading
{
    using UnityEngine;
    using Zenletia.Support;

    public class LoadingUiRootCreator : UiRootCreator
    {
        public override string GetAssetBundleName()
        {
            return "loading";
        }
    }
}
