using System.Text;
using Rewired;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a list of choices and lets the player pick one with the game pad: the vertical move axis
/// moves the cursor, button 5 chooses. Open and close are announced through MessageCenter.
/// </summary>
public sealed class DialogueSystem : MonoBehaviour, IGameInputListener
{
    public TextMeshProUGUI choicesText;

    GameInput gameInput_ = null;
    MessageCenter messageCenter_ = null;
    DialogueSelector[] selectors_ = null;
    int selectedIndex_ = 0;
    float lastVertical_ = 0f;

    void Awake()
    {
        gameInput_ = Backpack.Locator.Resolve<GameInput>();
        messageCenter_ = Backpack.Locator.Resolve<MessageCenter>();
        choicesText.gameObject.SetActive(false);
    }
    public void Open(DialogueSelector[] selectors)
    {
        selectors_ = selectors;
        selectedIndex_ = 0;
        // The stick must come back to the centre before it moves the cursor.
        lastVertical_ = 1f;
        _ShowChoices();
        choicesText.gameObject.SetActive(true);
        // As the newest listener the dialogue takes all input until a choice is made.
        gameInput_.AddInputListener(this);
        messageCenter_.Send(Message.DIALOGUE_OPEN);
    }
    bool IGameInputListener.OnInputUpdate(Player player)
    {
        float vertical = player.GetAxisRaw(1);
        // One step per push: up (positive) moves to the choice above, down to the one below.
        if (Mathf.Abs(vertical) >= .5f && Mathf.Abs(lastVertical_) < .5f)
        {
            selectedIndex_ = Mathf.Clamp(selectedIndex_ + (vertical > 0f ? -1 : 1), 0, selectors_.Length - 1);
            _ShowChoices();
        }
        lastVertical_ = vertical;
        if (player.GetButtonDown(5))
        {
            _Select(selectors_[selectedIndex_]);
        }
        return true;
    }
    /// <summary>
    /// The dialogue is closed before the choice runs, so a choice may open another dialogue.
    /// </summary>
    void _Select(DialogueSelector selector)
    {
        gameInput_.RemoveInputListener(this);
        choicesText.gameObject.SetActive(false);
        selectors_ = null;
        messageCenter_.Send(Message.DIALOGUE_CLOSE);
        if (selector.onSelect != null)
        {
            selector.onSelect();
        }
    }
    void _ShowChoices()
    {
        var sb = new StringBuilder();
        for (int i = 0; i < selectors_.Length; ++i)
        {
            sb.Append(i == selectedIndex_ ? "> " : "  ").AppendLine(selectors_[i].text);
        }
        choicesText.text = sb.ToString();
    }
}
