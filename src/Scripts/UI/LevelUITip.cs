/*
 * A text tip that fades in when Init runs. Hide fades it out and then destroys it. The colour is
 * kept in _color and applied on every fade frame with its own alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUITip : AbstractMonoBehaviour {
    private const float FADE_TIME = 1.0f;

    private Text _text;
    
    private Color _color;

    public float TimeOfSpawn {get; private set;}

    public string Text {
        get {
            return _text.text;
        }

        set {
            _text.text = value;
        }
    }

    #region Mono Behaviour
    protected override void Awake()
    {
        base.Awake();

        _text = GetComponent<Text>();
    }
    #endregion

    public void Init(string message) {
        gameObject.SetActive(true);

        Text = message;
        // Starts as transparent black; the fade-in raises only the alpha.
        _color = Color.black * new Color(1.0f, 1.0f, 1.0f, 0.0f);
        _text.color = _color;

        TimeOfSpawn = Time.time;

        Show();
    }
    
    public void Hide() {
        StartCoroutine(Coroutine_CrossFadeAlpha(0.0f, 1.0f));

        // The object is destroyed 0.1 s after the fade ends.
        TimeDelayedCallback(FADE_TIME + 0.1f, DestroySelf);
    }

    public void Show() {
        StartCoroutine(Coroutine_CrossFadeAlpha(1.0f, 1.0f));
    }

    private void DestroySelf() {
        Destroy(gameObject);
    }

    public void SetAlignment(TextAnchor textAnchor)
    {
        _text.alignment = textAnchor;
    }

    public void SetColor(Color color)
    {
        _color = color;
    }

    private System.Collections.IEnumerator Coroutine_CrossFadeAlpha(float alpha, float duration) {
        float originalAlpha = _text.color.a;

        float t = 0.0f;
        while (t < FADE_TIME) {
            // _color is read on every frame, so SetColor called just after Init still changes the
            // tip's colour during the fade-in.
            _text.color = new Color(_color.r, _color.g, _color.b, Mathf.Lerp(originalAlpha, alpha, t));

            t += Time.deltaTime;
            yield return null;
        }

        // Ends on the exact target alpha, since the loop may stop short of it.
        _text.color = new Color(_color.r, _color.g, _color.b, alpha);
    }
}
