/*
 * A UISimpleButton subclass with no members of its own, giving the conversation minigame its own
 * button type.
 */
using UnityEngine;

namespace Levels.Minigames.Conversation
{
    public class ConversationMinigameButton : UISimpleButton
    {
    }
}
