using UnityEngine;

namespace Zenletia.Common
{
    /// <summary>
    /// Base of the dialogue windows that SceneManager.ShowDialogue hands back from a layer. No
    /// member of it is used.
    /// </summary>
    public abstract class DialogueWindowBase : MonoBehaviour
    {
    }
}
