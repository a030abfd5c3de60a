using Systems.DialogueBox;
using UnityEngine;

/// <summary>
/// Shows dialogue boxes from anywhere: the dialogue UI is loaded from Resources the first time it is needed
/// and kept across scenes
/// </summary>
public static class DialogueBoxManager
{
    private static DialogueBoxUI UI
    {
        get
        {
            // The UI is instantiated once and kept across scene loads. Later calls reuse
            // DialogueBoxUI.Instance.
            if (DialogueBoxUI.Instance == null)
            {
                var ui = Object.Instantiate(Resources.Load<DialogueBoxUI>(DialogueBoxUI.PATH));
                Object.DontDestroyOnLoad(ui.gameObject);
            }

            return DialogueBoxUI.Instance;
        }
    }

    public static DialogueBox ShowDialogueBox(DialogueBox.SetupProperties setupProperties, params DialogueBoxButton.SetupProperties[] buttonProperties)
    {
        return UI.CreateDialogueBox(setupProperties, buttonProperties);
    }

    /// <summary>
    /// Does nothing when the UI was never created, and never loads it.
    /// </summary>
    public static void DismissAll()
    {
        if (DialogueBoxUI.Instance != null)
        {
            DialogueBoxUI.Instance.DismissAll();
        }
    }
}
