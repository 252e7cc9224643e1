/*
 * Declares an empty MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

namespace Zenletia.Support {
	public class LanguageSourceInitializer : MonoBehaviour { }
}
