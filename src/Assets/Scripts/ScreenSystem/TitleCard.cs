using UnityEngine;

/// <summary>
/// Renders title text on screen at a level start.
/// </summary>
public class TitleCard : AbstractMonoBehaviour {
	
    // The title text
    [SerializeField] private GameObject _titleText;

    // The chapter text above the title text
    [SerializeField] private GameObject _chapterText;

    // The line splitter in between the texts
    [SerializeField] private GameObject _lineImage;
    

    // The text renderer for the title
    private TextRenderer _titleRenderer = null;
    
    // The text renderer for the subtitle
    private TextRenderer _chapterRenderer = null;

    // The background renderer
    private ImageRenderer _backgroundRenderer = null;


	#region Setup

	/// <summary>
	/// The renderers are built in Awake so they exist before Start assigns text and colors.
	/// </summary>
	protected override void Awake () {
		base.Awake();

        // Set up the renderers
        _titleRenderer = new TextRenderer(_titleText);
        _chapterRenderer = new TextRenderer(_chapterText);
        _backgroundRenderer = new ImageRenderer(_lineImage);
	}
    #endregion

    #region Monobehavior Functions

    protected override void Start() {
        base.Start();

        // Sanity checks
        if(LevelManager.CurrentLevel == null) {
            // On either failure the card keeps whatever text and colors the prefab has.
            Debug.LogError("[TitleCard] LevelManager has no record of CurrentLevel\r\n");
            return;
        }

        if(LevelManager.CurrentLevel.LevelInfo == null) {
            Debug.LogError("[TitleCard] LevelManager.CurrentLevel has no LevelInfo\r\n");
            return;
        }

        LevelManagerLevel info = LevelManager.CurrentLevel.LevelInfo;

        // Each property setter re-localizes right away. The term is set before the suffix, so the
        // first refresh runs without the chapter suffix.
        _titleRenderer.LocTerm = info.DisplayNameLocalizationTerm;
        _titleRenderer.Color = info.TitleTextColor;

        // Chapter X.
        _chapterRenderer.LocTerm = "general/chapter";
        // Index is zero-based, so Index 2 gives the suffix " 3.".
        _chapterRenderer.Suffix = " " + (info.Index + 1) + ".";
        _chapterRenderer.Color = info.ChapterTextColor;
        
        // The line image takes the chapter text color.
        _backgroundRenderer.Color = info.ChapterTextColor;
    }

    #endregion


    /// <summary>
    /// An object that controls the text mesh / UI Text included in the title card
    /// </summary>
    public class TextRenderer {
        // The title card text (if present)
        private UnityEngine.UI.Text _uiText;

        // The title card text mesh (if present)
        private TextMesh _textMesh;
        
        // The localizer to control text
        private I2.Loc.Localize _localizer;

        // The current loc term (if applicable)
        private string _term;

        // The current loc prefix (if applicable)
        private string _prefix;

        // The current loc suffix (if applicable)
        private string _suffix;

        // The current color
        private Color _color;

        /// <summary>
        /// Construct a title card renderer object from a given game object
        /// </summary>
        /// <param name="gameObject">The gameobject to retrieve renderers, etc from</param>
        public TextRenderer(GameObject gameObject){
            // The localizer is looked up independently of which text component is found.
            _localizer = gameObject.GetComponent<I2.Loc.Localize>();
            // A UI Text wins over a TextMesh. The TextMesh is looked up only when no UI Text
            // exists, so at most one of the two is ever set.
            _uiText = gameObject.GetComponent<UnityEngine.UI.Text>();

            // Check if we have a UI text object
            if(_uiText != null){
                // The starting color is taken from the component, so the Color getter is valid
                // before any set.
                _color = _uiText.color;
                return;
            }

            _textMesh = gameObject.GetComponent<TextMesh>();

            // Check if we have a 3D text mesh (the text)
            if(_textMesh != null){
                _color = _textMesh.color;
                return;
            }
            
            // Neither one was set.. so we have no text to write to
            Debug.LogWarning("[TitleCard.TextRenderer]".Colored(MoreColors.Orange) + " No text renderer components detected. Text string controls will not function!", gameObject);
        }

        /// <summary>
        /// The i2 localizer component
        /// </summary>
        public I2.Loc.Localize Localizer {
            // Null when the object has no Localize component.
            get { return _localizer; }
        }

        /// <summary>
        /// The localization term for the text
        /// </summary>
        public string LocTerm {
            get { return _term; }
            set {
                _term = value;
                UpdateText();
            }
        }

        /// <summary>
        /// The localization term prefix for the text
        /// </summary>
        public string Prefix {
            get { return _prefix; }
            set {
                _prefix = value;
                UpdateText();
            }
        }

        /// <summary>
        /// The localization term suffix for the text
        /// </summary>
        public string Suffix {
            get { return _suffix; }
            set {
                _suffix = value;
                UpdateText();
            }
        }

        /// <summary>
        /// The text's base color (with no alpha effects)
        /// </summary>
        public Color Color {
            get { return _color; }
            set {
                _color = value;
                UpdateColor();
            }
        }

        // Call this to update the text based on the localization term
        private void UpdateText() {
            // Prefix, term and suffix are all pushed together, then a forced localize applies them
            // immediately.
            _localizer.Term = _term;
            _localizer.TermPrefix = _prefix;
            _localizer.TermSuffix = _suffix;
            _localizer.OnLocalize(true);
        }

        // Call this to update the rendering color, eg when the card is faded in
        private void UpdateColor() {
            // Both are checked, but the constructor leaves at most one non-null.
            if(_uiText != null) {
                _uiText.color = _color;
            }

            if(_textMesh != null) {
                _textMesh.color = _color;
            }
        }
    }

    /// <summary>
    /// Same pattern as TextRenderer for color only. A UI Image wins over a SpriteRenderer.
    /// </summary>
    public class ImageRenderer {
        // The title card image (if present)
        private UnityEngine.UI.Image _image;

        // The sprite renderer (background image, etc)
        private SpriteRenderer _spriteRenderer;

        // The current color
        private Color _color;

        /// <summary>
        /// Construct a title card renderer object from a given game object
        /// </summary>
        /// <param name="gameObject">The gameobject to retrieve renderers, etc from</param>
        public ImageRenderer(GameObject gameObject){
            _image = gameObject.GetComponent<UnityEngine.UI.Image>();

            // Check if we have a UI image object
            if(_image != null){
                _color = _image.color;
                return;
            }

            _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

            // Check if we have a sprite renderer
            if(_spriteRenderer != null){
                _color = _spriteRenderer.color;
                return;
            }
            
            // Neither one was set.. so we have nothing to color
            Debug.LogWarning("[TitleCard.BackgroundRenderer]".Colored(MoreColors.Orange) + " No renderer components detected. Color controls will not function!", gameObject);
        }

        /// <summary>
        /// The image's base color (with no alpha effects)
        /// </summary>
        public Color Color {
            get { return _color; }
            set {
                _color = value;
                UpdateColor();
            }
        }

        // Call this to update the rendering color, eg when the card is faded in
        private void UpdateColor() {
            if(_image != null) {
                _image.color = _color;
            }

            if(_spriteRenderer != null) {
                _spriteRenderer.color = _color;
            }
        }
    }

}
