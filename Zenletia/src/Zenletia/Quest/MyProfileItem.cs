using UnityEngine;
using Zenletia.Support;

namespace Zenletia.Quest {
  /// <summary>
  /// The player's marker on the active stage gate (prefab "MyProfile"): the own profile photo.
  /// </summary>
  public class MyProfileItem : MonoBehaviour {

    public void Init () {
      UITexture photo = transform.FindChild("Photo").GetComponent<UITexture>();
      ProfilePhotoManager.instance.LoadPhoto(LocalInfo.instance.User.pictureUrl, photo);
    }
  }
}
