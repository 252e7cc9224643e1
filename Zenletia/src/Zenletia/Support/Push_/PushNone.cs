/*
 * Push backend that does nothing: it only logs on Initialize and reports success through the
 * callbacks immediately.
 */
using System;

using UnityEngine;

namespace Zenletia.Support.Push_{
	public class PushNone : IPush{
		public void Initialize(){
			TLog.Log("initialize Psuh: None");
		}

		public void RegisterPush(Action<bool> onEnd){
			if(onEnd != null){
				onEnd(true);
			}
		}

		public void UnregisterPush(Action onEnd){
			if(onEnd != null){
				onEnd();
			}
		}
	}
}
