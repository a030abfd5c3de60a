/*
 * Keeps a rolling record of recent letter clicks and, once the last six spell the required
 * sequence, switches exhibition mode off in the player data.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuPanelHomeDebugCorners : AbstractMonoBehaviour
{
    private static readonly string REQUIRED_INPUT = "aadaab";
    private string _input;

    protected override void Awake()
    {
        base.Awake();
        _input = string.Empty;
    }       

    public void OnLetterClicked(string letter)
    {
        List<char> temp = new List<char>(_input);
        // Only the first character of letter is kept, and an empty string throws here; oldest
        // characters are then dropped, so xaadaa plus b becomes aadaab.
        temp.Add(letter[0]);
        while (temp.Count > REQUIRED_INPUT.Length)
        {
            temp.RemoveAt(0);
        }
        _input = new string(temp.ToArray());

        Debug.Log("[MenuPanelHomeDebugCorners] Letter clicked!\r\nCurrent String: " + _input);

        if (_input == REQUIRED_INPUT)
        {
            DisableExhibitionMode();
        }
    }

    private void DisableExhibitionMode()
    {
        if (PlayerData.Data.ExhibitionModeActive == true)
        {
            PlayerData.Data.ExhibitionModeActive = false;
            Debug.Log("Exhibition mode disabled");
        }
    }
}
