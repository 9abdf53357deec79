/*
 * Dialogue asset holding only the node where the conversation starts.
 */
using UnityEngine;

namespace DialogueSystem.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Dialogue/Dialogue")]
    public class Dialogue : ScriptableObject
    {
        public DialogueNode startNode;
    }
}
