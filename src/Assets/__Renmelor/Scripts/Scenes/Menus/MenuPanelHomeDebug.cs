/*
 * Watches letters clicked on the home screen and opens the debug scene once the most recent clicks
 * spell REQUIRED_INPUT. OnLetterClicked keeps a rolling buffer no longer than that string, logs
 * it, and compares it after every click.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuPanelHomeDebug : AbstractMonoBehaviour
{

    // Static
    static readonly string REQUIRED_INPUT = "freecorn";

    // Private Vars
    string _input;

    protected override void Awake()
    {
        base.Awake();

        // Init
        _input = string.Empty;
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Only the first character of letter is used, and an empty string throws on letter[0]. The
    /// buffer is a sliding window of the latest clicks: typing "xfreecorn" grows it to nine
    /// characters, the oldest "x" is dropped, and the remaining eight match.
    /// </summary>
    public void OnLetterClicked(string letter)
    {
        // Add character
        List<char> characters = new List<char>(_input);
        characters.Add(letter[0]);

        // Remove first if too big
        while(characters.Count > REQUIRED_INPUT.Length)
        {
            characters.RemoveAt(0);
        }

        // Save
        _input = new string(characters.ToArray());

        // Log
        Debug.Log("[MenuPanelHomeDebug] Letter clicked!\r\nCurrent String: " + _input);

        // Check
        if(_input == REQUIRED_INPUT)
        {
            GoToDebugScene();
        }
    }

    /// <summary>
    /// Writes a block of yellow warnings to the console, then loads Scenes.scene_debug.
    /// </summary>
    void GoToDebugScene()
    {
        // Log
        Debug.LogWarning("FREE CORN FOR EVERYONE!\r\nFREE CORN FOR EVERYONE!".Colored(MoreColors.Yellow));
        Debug.LogWarning("FREE CORN FOR EVERYONE!\r\nFREE CORN FOR EVERYONE!".Colored(MoreColors.Yellow));
        Debug.LogWarning("FREE CORN FOR EVERYONE!\r\nFREE CORN FOR EVERYONE!".Colored(MoreColors.Yellow));
        Debug.LogWarning("FREE CORN FOR EVERYONE!\r\nFREE CORN FOR EVERYONE!".Colored(MoreColors.Yellow));
        Debug.LogWarning("FREE CORN FOR EVERYONE!\r\nFREE CORN FOR EVERYONE!".Colored(MoreColors.Yellow));
        Debug.LogWarning("FREE CORN FOR EVERYONE!\r\nFREE CORN FOR EVERYONE!".Colored(MoreColors.Yellow));
        Debug.LogWarning("FREE CORN FOR EVERYONE!\r\nFREE CORN FOR EVERYONE!".Colored(MoreColors.Yellow));
        Debug.LogWarning("FREE CORN FOR EVERYONE!\r\nFREE CORN FOR EVERYONE!".Colored(MoreColors.Yellow));
        Debug.LogWarning("FREE CORN FOR EVERYONE!\r\nFREE CORN FOR EVERYONE!".Colored(MoreColors.Yellow));
        Debug.LogWarning("FREE CORN FOR EVERYONE!\r\nFREE CORN FOR EVERYONE!".Colored(MoreColors.Yellow));
        Debug.LogWarning("FREE CORN FOR EVERYONE!\r\nFREE CORN FOR EVERYONE!".Colored(MoreColors.Yellow));

        // Load scene
        SceneLoader.LoadScene(Scenes.scene_debug);
    }

}
