using UnityEngine;


/// <summary>
/// The credits block: its active children (the lines and headings of the credits) are stacked from the
/// top down, and the block's height fits around them, as a vertical layout group with a size fitter would
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class CreditsPrefab : AbstractMonoBehaviour
{
#region Fields

    [SerializeField] private float _spacing = 24f;

    private RectTransform _rectTransform;

#endregion // Fields


#region Properties

    public RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
    }

#endregion // Properties


#region Public Methods

    /// <summary>
    /// Lays the entries out again now, and resizes the block to hold them all
    /// </summary>
    public void ForceRebuildLayout()
    {
        float height = 0f;
        int count = 0;

        foreach (Transform child in rectTransform)
        {
            var entry = child as RectTransform;
            if (entry == null || !entry.gameObject.activeSelf)
            {
                continue;
            }

            if (count > 0)
            {
                height += _spacing;
            }

            entry.anchorMin = new Vector2(entry.anchorMin.x, 1f);
            entry.anchorMax = new Vector2(entry.anchorMax.x, 1f);
            entry.pivot = new Vector2(entry.pivot.x, 1f);
            entry.anchoredPosition = new Vector2(entry.anchoredPosition.x, -height);

            height += entry.rect.height;
            count++;
        }

        // The height that the anchors give on their own is kept; sizeDelta makes up the rest.
        float anchoredHeight = rectTransform.rect.height - rectTransform.sizeDelta.y;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height - anchoredHeight);
    }

#endregion // Public Methods
}
