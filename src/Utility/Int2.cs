using System;
using UnityEngine;

/// <summary>
/// A pair of integers: a grid cell (column x, row y) or a size in cells or pixels
/// </summary>
[Serializable]
public struct Int2
{
    public int x;
    public int y;

    public Int2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static Int2 Zero
    {
        get { return new Int2(0, 0); }
    }

    public static Int2 One
    {
        get { return new Int2(1, 1); }
    }

    public static Int2 operator +(Int2 a, Int2 b)
    {
        return new Int2(a.x + b.x, a.y + b.y);
    }

    public static Int2 operator -(Int2 a, Int2 b)
    {
        return new Int2(a.x - b.x, a.y - b.y);
    }

    public static implicit operator Vector2(Int2 value)
    {
        return new Vector2(value.x, value.y);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
