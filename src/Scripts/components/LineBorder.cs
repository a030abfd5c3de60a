/*
 * Draws a rectangular outline with a LineRenderer. The Create overloads instantiate a prefab
 * loaded from Resources and then set size, thickness and colour through properties that rebuild
 * the line at once. Start applies the serialized values again. Awake gives the renderer its own
 * material copy so colour changes stay on this border.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LineBorder : AbstractMonoBehaviour
{
	private const string PATH = "LineBorder";

	/// Graphical Values
	private LineRenderer _renderer;

	[SerializeField] private Vector2 _size = Vector2.one;
	[SerializeField] private float _thickness = 0.004F;
	[SerializeField] private Color _color = Color.black;

	public static LineBorder Create()
	{
		// Loads the prefab from the Resources path "LineBorder" and returns a new instance of it
		// each call.
		return Instantiate(Resources.Load<LineBorder>(PATH));
	}
	public static LineBorder Create(Vector2 size)
	{
		LineBorder newObj = Create();
		newObj.Size = size;
		return newObj;
	}
	public static LineBorder Create(Vector2 size, float thickness)
	{
		LineBorder newObj = Create();
		newObj.Size = size;
		newObj.Thickness = thickness;
		return newObj;
	}
	public static LineBorder Create(Vector2 size, float thickness, Color color)
	{
		LineBorder newObj = Create();
		newObj.Size = size;
		newObj.Thickness = thickness;
		newObj.Color = color;
		return newObj;
	}

	/// The width and depth of the border
	public Vector2 Size
	{
		get { return _size; }
		set { _size = value; UpdateSize(); }
	}
	/// The thickness of the line that makes up the border
	public float Thickness
	{
		get { return _thickness; }
		set { _thickness = value; UpdateThickness(); }
	}
	/// The colour of the border
	public Color Color
	{
		get { return _color; }
		set { _color = value; UpdateColor(); }
	}

    protected override void Awake()
    {
        base.Awake();

		_renderer = GetComponent<LineRenderer>();
		// Copying the material keeps UpdateColor from recolouring every border that shares the
		// original.
		_renderer.material = new Material(_renderer.material);
    }
    protected override void Start()
    {
        base.Start();

		// Setters called right after Create already work, because Instantiate runs Awake; Start
		// then reapplies the same stored values.
		UpdateColor();
		UpdateSize();
		UpdateThickness();
	}

	private void UpdateSize()
	{
		// Corners are at plus or minus half the size: size (2, 1) gives (±1, ±0.5). The first
		// point is shifted left and the last point up by half the thickness, so the two ends
		// overlap and close the top-left corner.
		var distance = _size / 2.0f;
		var upper = new Vector3(-distance.x, distance.y);
		_renderer.SetPositions(new Vector3[]
		{
			upper + new Vector3(-_thickness / 2, 0),
			new Vector3(distance.x, distance.y, 0),
			new Vector3(distance.x, -distance.y, 0),
			new Vector3(-distance.x, -distance.y, 0),
			upper + new Vector3(0, _thickness / 2)
		});
	}
	private void UpdateThickness()
	{
		_renderer.widthMultiplier = _thickness;
	}
	private void UpdateColor()
	{
		_renderer.material.color = _color;
	}
}
