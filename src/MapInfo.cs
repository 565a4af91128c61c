/*
 * Holds a type, number, world position and row, all set by the constructor.
 */
using UnityEngine;

public class MapInfo
{
    public DATATYPE type;
    public int number;
    public Vector3 pos;
    public int row;

    public MapInfo(DATATYPE t, int n, Vector3 p, int r)
	{
        type = t;
        number = n;
        pos = p;
        row = r;
	}
}
