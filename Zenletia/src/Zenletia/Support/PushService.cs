/*
 * Keeps one push backend alive across scenes and remembers a successful registration, so later
 * RegisterPush calls answer true without asking the backend again. A failed attempt leaves the
 * flag false, so the next call retries.
 */
using System;
using UnityEngine;
using Zenletia.Support.Push_;

namespace Zenletia.Support{
	public class PushService : SingletonGameobject<PushService> {
		private IPush push;
		
		private bool didRegister;

		private void Awake(){
			push = CreatePush();
			push.Initialize();
			_dontDestroyOnLoad();
		}

		public void RegisterPush(Action<bool> onEnd){
			if(didRegister){
				if(onEnd != null){
					onEnd(didRegister);
				}
				return;
			}

			push.RegisterPush((bool success)=>{
				didRegister = success;
				if(onEnd != null){
					onEnd(success);
				}
			});
		}

		public void UnregisterPush(Action onEnd){
			didRegister = false;
			push.UnregisterPush(onEnd);
		}

		/// <summary>
		/// The backend chosen here is PushNone.
		/// </summary>
		private IPush CreatePush(){
			return new PushNone();
		}

		private IPush CreatePushNative(){
			TLog.LogError("invalid PushService sysmbol.");
			return new PushNone();
		}
	}
}
