/*
 * Supplies the questworld asset bundle name to the shared UiRootCreator logic.
 */
using Zenletia.Support;
using UnityEngine;

namespace Zenletia.Quest {
  public class QuestWorldUiRootCreator : UiRootCreator  {
    public override string GetAssetBundleName () {
      return "questworld";
    }
  }
}
