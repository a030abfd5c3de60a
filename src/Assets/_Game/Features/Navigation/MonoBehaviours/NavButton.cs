/*
 * Sprite-based nav button. Validate runs from the base Awake and finds or creates, in order, a
 * container child, a sprite renderer beneath it, a CircleCollider2D and a SortingGroup. It then
 * wraps the sprite in the nested Renderer, which stores Alpha as the sprite's colour alpha.
 * Pressing moves the container 0.005 units down. The collider is enabled only while Visible.
 * Sizing and anchoring both measure the sprite's current world bounds in screen pixels through the
 * shared camera.
 */
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(SortingGroup))]
public class NavButton : AbstractNavButton
{
	/// <summary>
	/// Stores an alpha value and writes it to the sprite renderer as white with that alpha. Its
	/// setters skip a null sprite renderer, but GetBounds does not.
	/// </summary>
	public class Renderer
	{
		private static readonly Color COLOR_OPAQUE = Color.white;

		private static readonly Color COLOR_TRANSPARENT = new Color(1f, 1f, 1f, 0f);

		private SpriteRenderer _spriteRenderer;

		private float _alpha;

		public float Alpha
		{
			get
			{
				return _alpha;
			}
			set
			{
				_alpha = value;
				UpdateAlpha();
			}
		}

		public Renderer(SpriteRenderer spriteRenderer, Material material)
		{
			_spriteRenderer = spriteRenderer;
			SetMaterial(material);
		}

		public void Init()
		{
			_alpha = 1f;
			UpdateAlpha();
		}

		public void SetMaterial(Material material)
		{
			if (!(_spriteRenderer == null))
			{
				_spriteRenderer.material = material;
			}
		}

		public Bounds GetBounds()
		{
			Bounds bounds = _spriteRenderer.bounds;
			return bounds;
		}

		private void UpdateAlpha()
		{
			if (_spriteRenderer != null)
			{
				// LerpUnclamped leaves values outside 0..1 unclamped; e.g. alpha 0.25 gives colour
				// (1, 1, 1, 0.25).
				_spriteRenderer.color = Color.LerpUnclamped(COLOR_TRANSPARENT, COLOR_OPAQUE, _alpha);
			}
		}
	}

	private const float PRESS_DISTANCE = -0.005f;

	private static readonly Vector3 POSITION_UP = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// The y offset matches PRESS_DISTANCE, and SetPressValue lerps the container between these two
	/// local positions.
	/// </summary>
	private static readonly Vector3 POSITION_DOWN = new Vector3(0f, -0.005f, 0f);

	[Header("Required Components")]
	[SerializeField]
	private Transform _container;

	[SerializeField]
	private SpriteRenderer _spriteRenderer;

	private CircleCollider2D _collider;

	private Renderer _renderer;

	private SortingGroup _sortingGroup;

	protected override string ShaderName => "_GAME/UI/NavButton Sprite";

	protected override float Alpha
	{
		get
		{
			return _renderer.Alpha;
		}
		set
		{
			_renderer.Alpha = value;
		}
	}

	protected override void SetPressValue(float value)
	{
		_container.localPosition = Vector3.Lerp(POSITION_UP, POSITION_DOWN, value);
	}

	protected override void Validate()
	{
		if (_container == null)
		{
			if (base.transform.childCount > 0)
			{
				// With nothing assigned, the first child is taken as the container. A new empty
				// child is created only when there are no children.
				_container = base.transform.GetChild(0);
			}
			if (_container == null)
			{
				_container = new GameObject("Container").transform;
				_container.transform.SetParent(base.transform);
				_container.ResetLocalTransforms();
			}
		}
		if (_spriteRenderer == null)
		{
			_spriteRenderer = _container.GetComponentInChildren<SpriteRenderer>();
			if (_spriteRenderer == null)
			{
				_spriteRenderer = new GameObject("Sprite").AddComponent<SpriteRenderer>();
				_spriteRenderer.transform.SetParent(_container);
				_spriteRenderer.transform.ResetLocalTransforms();
			}
		}
		if (_collider == null)
		{
			_collider = GetComponent<CircleCollider2D>();
			if (_collider == null)
			{
				_collider = base.gameObject.AddComponent<CircleCollider2D>();
			}
		}
		// The radius is reset on every Validate, overriding any value set on the component.
		_collider.radius = COLLIDER_RADIUS;
		if (_sortingGroup == null)
		{
			_sortingGroup = GetComponent<SortingGroup>();
			if (_sortingGroup == null)
			{
				_sortingGroup = base.gameObject.AddComponent<SortingGroup>();
			}
		}
		// Alpha reads and writes go through this Renderer, so base Awake's SetStateImmediate works
		// only because Validate has already created it.
		_renderer = new Renderer(_spriteRenderer, Material);
		_renderer.Init();
		SetSprite();
		SetMaterialColors();
	}

	private void SetSprite()
	{
		_spriteRenderer.sprite = AbstractNavButton.GetSkinSprite(_skin);
	}

	protected override void OnStateChanged()
	{
		base.OnStateChanged();
		// The collider is enabled only in the Visible state, matching the state check in
		// CanBePressed.
		_collider.enabled = (_state == NavButtonState.Visible);
	}

	protected Vector2 GetPixelSize(Camera camera)
	{
		Bounds bounds = _renderer.GetBounds();
		// Projects two opposite corners of the world bounds to the screen. Taking absolute
		// differences gives the width and height in pixels whatever the projected order.
		Vector3 vector = bounds.center + new Vector3(bounds.extents.x, bounds.extents.y, 0f);
		Vector3 vector2 = bounds.center - new Vector3(bounds.extents.x, bounds.extents.y, 0f);
		Vector3 vector3 = camera.WorldToScreenPoint(vector);
		Vector3 vector4 = camera.WorldToScreenPoint(vector2);
		Vector2 result = new Vector2(Mathf.Abs(vector4.x - vector3.x), Mathf.Abs(vector4.y - vector3.y));
		return result;
	}

	public override void SetSizeRelativeToScreenWidth(float percentageOfWidth)
	{
		if (!(Camera == null))
		{
			Transform parent = base.transform.parent;
			// Detaching first makes localScale equal world scale, so the sprite is measured at a
			// true scale of one. worldPositionStays keeps the button where it was through both
			// reparent calls.
			base.transform.SetParent(null, worldPositionStays: true);
			base.transform.localScale = Vector3.one;
			Vector2 vector = new Vector2(Camera.pixelWidth, Camera.pixelHeight);
			Vector2 pixelSize = GetPixelSize(Camera);
			// Example: a 1080x1920 camera and a 200x200 px sprite give min(5.4, 9.6) = 5.4, times
			// 0.175 = 0.945. The sprite then spans about 189 px, which is 17.5% of the screen
			// width.
			Vector3 vector2 = Vector3.one * Mathf.Min(vector.x / pixelSize.x, vector.y / pixelSize.y) * _scalePercentage.Value;
			// A zero pixel size makes the ratio infinite. The button is then only reparented and
			// keeps its scale of one.
			if (float.IsInfinity(vector2.x) || float.IsInfinity(vector2.y) || float.IsInfinity(vector2.z))
			{
				base.transform.SetParent(parent, worldPositionStays: true);
			}
			else
			{
				base.transform.localScale = vector2;
				base.transform.SetParent(parent, worldPositionStays: true);
			}
		}
	}

	public override void AnchorToCameraBounds(ScreenAnchor.VerticalPosition v, ScreenAnchor.HorizontalPosition h)
	{
		if (!(Camera == null))
		{
			Vector2 pixelSize = GetPixelSize(Camera);
			float zDistanceFromCamera = ScreenAnchor.GetZDistanceFromCamera(base.transform.position.z, Camera);
			// The offset is one full sprite size in pixels: positive y for Bottom, negative x for
			// Right, and zero for other positions. It is passed to ScreenAnchor.GetPosition.
			Vector2 b = Vector3.zero;
			if (v == ScreenAnchor.VerticalPosition.Bottom)
			{
				b.y = pixelSize.y;
			}
			else if (v == ScreenAnchor.VerticalPosition.Top)
			{
				b.y = 0f - pixelSize.y;
			}
			if (h == ScreenAnchor.HorizontalPosition.Left)
			{
				b.x = pixelSize.x;
			}
			else if (h == ScreenAnchor.HorizontalPosition.Right)
			{
				b.x = 0f - pixelSize.x;
			}
			Vector3 position = ScreenAnchor.GetPosition(Camera, zDistanceFromCamera, v, h, b);
			// Only x and y come from the anchor calculation; the button keeps its own depth.
			position.z = base.transform.position.z;
			base.transform.position = position;
		}
	}
}
