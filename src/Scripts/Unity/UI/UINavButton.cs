/*
 * Nav button built from UI components. Validate must run before the other members: it assigns the
 * RectTransform, the parent RectTransform and the CanvasGroup, reuses or creates a stretched
 * Container child and an Image inside it, and then applies the skin sprite and material.
 * SetPressValue moves the Container down by a fraction of the button's height. OnStateChanged lets
 * only the Visible state take input. The sizing and anchoring methods write directly to the
 * button's own RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using RektTransform;


[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(CanvasGroup))]
public class UINavButton : AbstractNavButton
{
#region Fields

    [Header("Required Components")]
    [SerializeField] private RectTransform _container;
    [SerializeField] private Image   _uiImage;


    private RectTransform  _rectTransform;        // Required.
    private RectTransform  _parentRectTransform;  // Required.
    private CanvasGroup    _canvasGroup;


#endregion // Fields


#region Properties

    protected override string ShaderName
    {
        get { return "_GAME/UI/NavButton UI Image"; }
    }

    /// <summary>
    /// Goes through the CanvasGroup, so a fade also applies to every child graphic.
    /// </summary>
    protected override float Alpha
    {
        get { return _canvasGroup.alpha; }
        set { _canvasGroup.alpha = value; }
    }

#endregion // Properties


#region AbstractNavButton Implementation

    /// <summary>
    /// value 0 leaves the Container at rest and 1 moves it down by height × COLLIDER_RADIUS;
    /// Vector3.Lerp clamps values outside 0–1. Only the Container moves, so the button's own rect
    /// and hit area stay in place.
    /// </summary>
    protected override void SetPressValue(float value)
    {
        Vector3 target = new Vector3(0f, -(_rectTransform.GetHeight() * COLLIDER_RADIUS), 0f);
        _container.anchoredPosition = Vector3.Lerp(Vector3.zero, target, value);
    }

    protected override void Validate()
    {
        _rectTransform = GetComponent<RectTransform>();

        // The parent must have a RectTransform; SetSizeRelativeToScreenWidth measures it.
        _parentRectTransform = _rectTransform.parent.GetComponent<RectTransform>();

    // Canvas Group //
        if (_canvasGroup == null)
        {
            _canvasGroup = GetComponent<CanvasGroup>();

            if (_canvasGroup == null)
            {
                _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }

    // Container //
        if (_container == null)
        {
            if (transform.childCount > 0)
            {
                // The first child is used only if it is a RectTransform, because `as` yields null
                // otherwise and the next block creates a new one.
                _container = transform.GetChild(0) as RectTransform;
            }

            if (_container == null)
            {
                _container = new GameObject("Container").AddComponent<RectTransform>();
                _container.transform.SetParent(transform);
                _container.ResetLocalTransforms();
            }
        }

        // Runs even for an assigned or found Container, so it always fills the button exactly,
        // with zero offsets.
        _container.ResetLocalTransforms();
        _container.SetAnchors(Anchors.StretchStretch);
        _container.pivot     = new Vector2(0.5f, 0.5f);
        _container.offsetMin = Vector2.zero;
        _container.offsetMax = Vector2.zero;

    // Image //
        if (_uiImage == null)
        {
            // GetComponentInChildren also checks the Container's own GameObject before its
            // descendants.
            _uiImage = _container.GetComponentInChildren<Image>();

            if (_uiImage == null)
            {
                _uiImage = new GameObject("Image").AddComponent<Image>();
                _uiImage.transform.SetParent(_container);
                _uiImage.transform.ResetLocalTransforms();
            }
        }

        _uiImage.rectTransform.ResetLocalTransforms();
        _uiImage.rectTransform.SetAnchors(Anchors.StretchStretch);
        _uiImage.rectTransform.pivot     = new Vector2(0.5f, 0.5f);
        _uiImage.rectTransform.offsetMin = Vector2.zero;
        _uiImage.rectTransform.offsetMax = Vector2.zero;

        // Sprite and material are reapplied on every Validate, so skin or material changes take
        // effect here.
        _uiImage.sprite   = GetSkinSprite(_skin);
        _uiImage.material = Material;

        SetMaterialColors();
    }

    protected override void OnStateChanged()
    {
        base.OnStateChanged();

        // Any state other than Visible stops clicks and lets raycasts pass through to what lies
        // behind.
        _canvasGroup.interactable   = _state == NavButtonState.Visible;
        _canvasGroup.blocksRaycasts = _state == NavButtonState.Visible;
    }
    
    public override void SetSizeRelativeToScreenWidth(float percentageOfWidth)
    {
        // Scales the smaller of the parent's two sides and applies it to both axes, so the button
        // stays square; e.g. a 1080×1920 parent with 0.2 gives 216×216.
        float min = Mathf.Min(_parentRectTransform.GetWidth(), _parentRectTransform.GetHeight());
        float size = min * percentageOfWidth;

        _rectTransform.SetWidth(size);
        _rectTransform.SetHeight(size);
    }
    
    public override void AnchorToCameraBounds(ScreenAnchor.VerticalPosition v, ScreenAnchor.HorizontalPosition h)
    {
    // Initial pre-sets //
        Vector2 halfSize = new Vector2(_rectTransform.GetWidth(), _rectTransform.GetHeight()) / 2f;
        
        // Defaults to centred on both axes; a vertical or horizontal value not matched below keeps
        // that axis centred.
        RektTransform.MinMax anchors = Anchors.MiddleCenter;
        Vector2 pivot = new Vector2(0.5f, 0.5f);
        Vector2 pos = Vector3.zero;

    // Vertical - Position Alterations //
        if (v == ScreenAnchor.VerticalPosition.Top)
        {
            // Pivot and anchor sit on the top edge, and the −halfSize.y offset keeps a gap of half
            // the button's height; e.g. height 100 puts the top edge 50 units below the parent's
            // top.
            pivot.y = 1f;
            
            anchors.min.y = 1f;
            anchors.max.y = 1f;
            
            pos = new Vector2(pos.x, -halfSize.y);
        }
        else if (v == ScreenAnchor.VerticalPosition.Bottom)
        {
            pivot.y = 0f;
            
            anchors.min.y = 0f;
            anchors.max.y = 0f;
            
            pos = new Vector2(pos.x, halfSize.y);
        }

    // Horizontal - Position Alterations //
        if (h == ScreenAnchor.HorizontalPosition.Right)
        {
            // Mirrors the vertical case: the right edge is set in from the parent's right side by
            // half the width.
            pivot.x = 1f;
            
            anchors.min.x = 1f;
            anchors.max.x = 1f;
            
            pos = new Vector2(-halfSize.x, pos.y);
        }
        else if (h == ScreenAnchor.HorizontalPosition.Left)
        {
            pivot.x = 0f;
            
            anchors.min.x = 0f;
            anchors.max.x = 0f;
            
            pos = new Vector2(halfSize.x, pos.y);
        }

    // Apply Setting //
        _rectTransform.pivot = pivot;
        _rectTransform.SetAnchors(anchors);
        _rectTransform.anchoredPosition = pos;
    }

#endregion // AbstractNavButton Implementation
}
