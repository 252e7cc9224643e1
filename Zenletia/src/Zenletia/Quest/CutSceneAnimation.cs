using UnityEngine;

namespace Zenletia.Quest {
  /// <summary>
  /// The quest map's cut scene: the boss of the map presents the event's gift. Shown whole the
  /// first time (its Animator's default state), afterwards only its gift part; a tap closes it.
  /// </summary>
  public class CutSceneAnimation : MonoBehaviour {
    private Animator animator;

    void Awake () {
      animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Shows the boss of the map: of the children of "Boss", only the one named by the map id.
    /// </summary>
    public void Init ( string questMapId ) {
      foreach ( Transform boss in transform.FindChild("Boss") ) {
        boss.gameObject.SetActive(boss.name == questMapId);
      }
    }

    /// <summary>
    /// Shows the cut scene at its gift part ("Gift").
    /// </summary>
    public void PlayGiftAnim () {
      gameObject.SetActive(true);
      animator.Play("Gift");
    }

    private void Close () {
      gameObject.SetActive(false);
    }
  }
}
