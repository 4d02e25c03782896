/*
 * A dialogue line asset that holds the speaker name, the text, the next state in the chain and a
 * command string that Wizard acts on.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DialogueState", menuName = "Dialogue State")]
public class DialogueState : ScriptableObject
{
    public string characterName;
    [TextArea(10,10)]
    public string dialogue;
    /// <summary>
    /// A null value ends the chain, and Wizard then acts on the command.
    /// </summary>
    public DialogueState nextState;
    public string command;
}
