using System;

namespace Zenletia.Support.Push_{
	/// <summary>
	/// A push notification backend: registration answers success or failure through the callback.
	/// </summary>
	public interface IPush{
		void Initialize();
		void RegisterPush(Action<bool> onEnd);
		void UnregisterPush(Action onEnd);
	}
}
