using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zenletia.Support{
	public class ProfilePhotoManager : MonoBehaviour{
		private static ProfilePhotoManager _instance;
		public static ProfilePhotoManager instance{
			get{
				if(null == _instance){
					_instance = new GameObject("ProfilePhotoManager").AddComponent<ProfilePhotoManager>();
					_instance._dic = new Dictionary<string, Texture2D>();
				}
				return _instance;
			}
		}

		private Dictionary<string, Texture2D> _dic;

		public void LoadPhoto(string url, UITexture target){
			if(null == target){
				return;
			}

			// The default is set before any URL check, so an empty URL or a failed download leaves
			// the default showing.
			target.mainTexture = Resources.Load<Texture>("Images/DefaultProfileThumbnail");
			target.gameObject.SetActive(true);

			_loadPhoto(url, target);
		}

		private Texture2D _find(string url){
			if(!_dic.ContainsKey(url)){
				return null;
			}

			return _dic[url];
		}

		private void _addCache(string url, Texture2D t2d){
			if(_dic.ContainsKey(url)){
				_dic.Remove(url);
			}

			_dic.Add(url, t2d);
		}

		// 프로필 사진을 로드 해 본다. url이 없으면그냥 무시한다.
		// 대부분 페북사진. 값이 없을 수 있다.
		private void _loadPhoto(string url, UITexture target){
		    if(url == null || string.Empty == url) return; 

			Texture2D cached = instance._find(url);
		
		    if(null != cached){
       	 		target.mainTexture = cached;
			}else{
	    	    if(url != null && string.Empty != url){
	    	        StartCoroutine(
	    	             _loadPhotoCoroutine(url, target)
	    	        );
	    	    }
			}
		}

	    private IEnumerator _loadPhotoCoroutine(string url, UITexture target){
			WWW www = new WWW(url);
			
			yield return www;
			
			// Only error-free downloads are cached and applied; the target is checked again
			// because it may have been destroyed while waiting.
			if(string.IsNullOrEmpty(www.error)){
				instance._addCache(url, www.texture);
			
				if(null != target){
					target.mainTexture = www.texture;
				}
			}

			yield return null;
		}
	}
}
