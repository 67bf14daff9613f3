using UnityEngine;

/// <summary>
/// A place on the map that the AI explores and fears. Public, since MapInspector's public
/// methods take lists of areas.
/// </summary>
public class Area
{
    private readonly Vector3 position;

    internal Area(Vector3 position)
    {
        this.position = position;
    }

    public Vector3 Position
    {
        get { return position; }
    }
}
