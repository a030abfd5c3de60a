/*
 * Describes a rectangle of the level for the camera to frame: _size in world units, placed at
 * Position plus Offset. Callers set Position, and the Center and OrthographicSize getters rebuild
 * their cached values on each read, the second from LevelCamera's pixel size. Static helpers merge
 * regions into one bounding region or blend two. DrawGizmos outlines the region and previews of it
 * on set aspect ratios.
 */
using System;

using MEC;
using UnityEngine;

[Serializable]
public class CameraRegion
{
	public static readonly Color GIZMO_COLOR = MoreColors.Gold;
	public static readonly Color GIZMO_COLOR_IOS = MoreColors.Teal;
	public static readonly Vector2 RESOLUTION_IPHONE_PORTRAIT = new Vector2(9, 16);
	/// <summary>
	/// The landscape values swap the portrait axes, giving 16:9 and 4:3.
	/// </summary>
	public static readonly Vector2 RESOLUTION_IPHONE_LANDSCAPE = new Vector2(RESOLUTION_IPHONE_PORTRAIT.y, RESOLUTION_IPHONE_PORTRAIT.x);
	public static readonly Vector2 RESOLUTION_IPAD_PORTRAIT = new Vector2(3, 4);
	public static readonly Vector2 RESOLUTION_IPAD_LANDSCAPE = new Vector2(RESOLUTION_IPAD_PORTRAIT.y, RESOLUTION_IPAD_PORTRAIT.x);
	private const float ALPHA_PREVIEW = 0.5f;
	private const float ALPHA_PREVIEW_IOS = 1f;

	private float _orthographicSize;
	[SerializeField]
	private Vector2 _size = new Vector2(.5625f, 1f);
	[SerializeField]
	private Vector2 _offset = Vector2.zero;
	private Vector3 _position = Vector3.zero;
	private Vector3 _center = Vector3.zero;

	public CameraRegion() { }
	/// <summary>
	/// Copies every field, so the new region can be moved or resized without touching the original.
	/// </summary>
	public CameraRegion(CameraRegion original)
	{
		_size = original._size;
		_offset = original._offset;
		_orthographicSize = original._orthographicSize;
		_position = original._position;
		_center = original._center;
	}

	public Vector2 Size
	{
		get
		{
			return _size;
		}
		set
		{
			_size = value;
		}
	}
	public float OrthographicSize
	{
		get
		{
			RecalculateSize();
			return _orthographicSize;
		}
	}
	public Vector3 Position
	{
		get
		{
			return _position;
		}
		set
		{
			_position = value;
		}
	}
	public Vector3 Offset
	{
		get
		{
			return _offset;
		}
		set
		{
			_offset = value;
		}
	}
	public Vector3 Center
	{
		get
		{
			RecalculatePosition();
			return _center;
		}
	}
	public Bounds Bounds
	{
		get
		{
			return new Bounds(Center, Size);
		}
	}

	public static CameraRegion Encapsulate(CameraRegion a, CameraRegion b)
	{
		// The shallow copy keeps a's fields; Position is then set so that Position + Offset lands
		// on the merged center.
		var region = a.MemberwiseClone() as CameraRegion;
		var bounds = a.Bounds;
		bounds.Encapsulate(b.Bounds);
		region.Position = bounds.center - region.Offset;
		region.Size = bounds.size;
		return region;
	}
	public static CameraRegion Encapsulate(CameraRegion[] regions)
	{
		if (regions == null || regions.Length == 0)
		{
			return null;
		}
		if (regions.Length == 1)
		{
			// A single region comes back as the same instance, not as a copy.
			return regions[0];
		}
		var result = regions[0];
		for (var i = 1; i < regions.Length; i++)
		{
			result = Encapsulate(result, regions[i]);
		}
		return result;
	}

	public void Recalculate()
	{
		RecalculateSize();
		RecalculatePosition();
	}
	private void RecalculateSize()
	{
		// Orthographic size is half the visible height, so the width is turned into the height
		// that shows it at the screen aspect. Size (0.5625, 1) on a 1080x1920 screen gives 0.5625
		// * 1920/1080 * 0.5 = 0.5 against 0.5, so 0.5. On 1920x1080 the width needs only about
		// 0.16, so the height wins at 0.5.
		var sizeX = _size.x * ((float)LevelCamera.Instance.Camera.pixelHeight / LevelCamera.Instance.Camera.pixelWidth) * .5f;
		var sizeY = _size.y * .5f;
		_orthographicSize = Mathf.Max(sizeX, sizeY);
	}
	private void RecalculatePosition()
	{
		_center = _position + (Vector3)_offset;
	}
	public float GetPerspectiveDistance(Camera camera)
	{
		// Uses the same fit as RecalculateSize but with full extents, passed to the camera's
		// GetDistance and negated.
		var width = _size.x * ((float)camera.pixelHeight / camera.pixelWidth);
		var height = _size.y;
		return -camera.GetDistance(Mathf.Max(width, height));
	}
	public static CameraRegion Lerp(CameraRegion from, CameraRegion to, float t)
	{
		// _center is left unset here; the Center getter fills it when read.
		return new CameraRegion()
		{
			_size = Vector2.Lerp(from._size, to._size, t),
			_offset = Vector2.Lerp(from._offset, to._offset, t),
			_position = Vector3.Lerp(from._position, to._position, t),
			_orthographicSize = Mathf.Lerp(from._orthographicSize, to._orthographicSize, t)
		};
	}
	public void DrawGizmos(float alpha, bool drawPreviews)
	{
		var matrix = Gizmos.matrix;
		Gizmos.matrix = Matrix4x4.TRS(Center, Quaternion.identity, Vector3.one);
		if (drawPreviews)
		{
			DrawPreviewGizmo(1f * alpha, RESOLUTION_IPAD_PORTRAIT, GIZMO_COLOR_IOS);
			DrawPreviewGizmo(1f * alpha, RESOLUTION_IPHONE_PORTRAIT, GIZMO_COLOR_IOS);

			var camera = Camera.main;
			var levelCameraCamera = GameObject.FindObjectOfType<LevelCameraCamera>();
			if (camera == null && levelCameraCamera != null && levelCameraCamera.Camera != null)
			{
				camera = levelCameraCamera.Camera;
			}
			if (camera == null)
			{
				return;
			}
			DrawPreviewGizmo(.5f * alpha, new Vector2(camera.pixelWidth, camera.pixelHeight), GIZMO_COLOR);
		}
		DrawCameraRegionGizmo(alpha);
		Gizmos.matrix = matrix;
	}
	private void DrawCameraRegionGizmo(float alpha)
	{
		Gizmos.color = GIZMO_COLOR * new Color(1, 1, 1, alpha);
		Gizmos.DrawWireCube(Vector3.zero, Size);
	}
	private void DrawPreviewGizmo(float alpha, Vector2 screenSize, Color gizmoColor)
	{
		Gizmos.color = gizmoColor * new Color(1, 1, 1, alpha);
		var size = _size;

		// Widens the region to the screen's aspect, then scales it up if its height fell below
		// _size.y. For _size (0.5625, 1) on 3:4, y becomes 0.5625 * 4/3 = 0.75, so the whole size
		// is scaled by 1/0.75 to (0.75, 1).
		if (screenSize.x > screenSize.y)
		{
			size.x = size.y * (screenSize.x / screenSize.y);
		}
		else
		{
			size.y = size.x * (screenSize.y / screenSize.x);
		}
		if (_size.y > size.y)
		{
			size *= _size.y / size.y;
		}

		var rect = RectUtils.NewFromCenter(0f, 0f, size.x, size.y);
		GizmosPlus.DrawLineDashed(new[]
		{
			new Vector3(rect.GetTopLeft().x, rect.GetTopLeft().y),
			new Vector3(rect.GetTopRight().x, rect.GetTopRight().y),
			new Vector3(rect.GetBottomRight().x, rect.GetBottomRight().y),
			new Vector3(rect.GetBottomLeft().x, rect.GetBottomLeft().y),
			new Vector3(rect.GetTopLeft().x, rect.GetTopLeft().y)
		}, .025f);
	}
}
