using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenletia.Game {
	/// <summary>
	/// The play board of the Ingame scene. It hands out the scene's GameManager and TimeManager and
	/// keeps the per-level child controllers: at most one of each type, each on its own child object.
	/// </summary>
	public class BoardController : SingletonGameobject<BoardController> {

		GameManager gameManager;
		TimeManager timeManager;
		Dictionary<Type, Component> childControllers = new Dictionary<Type, Component>();

		/// <summary>
		/// The scene's GameManager, looked up on first use (and again once it is gone).
		/// </summary>
		public GameManager GameManager {
			get {
				if (gameManager == null) {
					gameManager = FindObjectOfType<GameManager>();
				}
				return gameManager;
			}
		}

		/// <summary>
		/// The scene's TimeManager, looked up on first use (and again once it is gone).
		/// </summary>
		public TimeManager TimeManager {
			get {
				if (timeManager == null) {
					timeManager = FindObjectOfType<TimeManager>();
				}
				return timeManager;
			}
		}

		/// <summary>
		/// True while a child controller of this type is registered and not destroyed.
		/// </summary>
		public bool HasChildController<T>() where T : Component {
			Component controller;
			return childControllers.TryGetValue(typeof(T), out controller) && controller != null;
		}

		/// <summary>
		/// Makes a child object named after the type, adds the controller to it and registers it.
		/// </summary>
		public T CreateChildController<T>() where T : Component {
			GameObject child = new GameObject(typeof(T).Name);
			child.transform.SetParent(transform, false);
			T controller = child.AddComponent<T>();
			childControllers[typeof(T)] = controller;
			return controller;
		}

		/// <summary>
		/// Forgets the controller of this type; the controller destroys its own object.
		/// </summary>
		public void RemoveChildController<T>() where T : Component {
			childControllers.Remove(typeof(T));
		}
	}
}
