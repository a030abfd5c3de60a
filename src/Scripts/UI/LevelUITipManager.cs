/*
 * Makes tips by cloning a hidden template under this object, then sets their text, colour and
 * alignment.
 */
using UnityEngine;


public class LevelUITipManager : AbstractMonoBehaviour {
    private static readonly Color DEFAULT_COLOR = Color.black;

    [SerializeField] private LevelUITip _tipTemplate;
    
    protected override void Awake()
    {
        base.Awake();
        // The template stays hidden; Init activates each clone.
        _tipTemplate.gameObject.SetActive(false);
    }

    public LevelUITip CreateTip(string message, TextAnchor textAnchor = TextAnchor.UpperCenter, Color? color = null) {
        var tip = Instantiate(_tipTemplate);
        // Passing false keeps the template's local layout under this parent.
        tip.transform.SetParent(this.transform, false);
        tip.Init(message);
        // Set after Init is safe because the tip's fade reads the colour on every frame.
        tip.SetColor(color == null ? DEFAULT_COLOR : color.Value);
        tip.SetAlignment(textAnchor);
        return tip;
    }
}
