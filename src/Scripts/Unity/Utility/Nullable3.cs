using UnityEngine;


// A vector whose axes may each be left out (null): a tween or setter given one changes only the
// axes that have a value and leaves the others as they are.
public struct Nullable3
{
#region Fields

    public float? x;
    public float? y;
    public float? z;

#endregion // Fields


#region Constructors

    public Nullable3(float? x = null, float? y = null, float? z = null)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

#endregion // Constructors


#region Methods

    // The given vector with the axes that have a value replaced by them.
    public Vector3 Apply(Vector3 vector)
    {
        return new Vector3(x ?? vector.x, y ?? vector.y, z ?? vector.z);
    }

    public static implicit operator Nullable3(Vector3 vector)
    {
        return new Nullable3(vector.x, vector.y, vector.z);
    }

#endregion // Methods
}
