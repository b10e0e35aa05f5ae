/*
 * Returns fixed sentinel values for an unset point, vector, integer, DB index or request handle.
 * InvalidValue defers to InvalidInt32, so both return int.MinValue.
 */
using UnityEngine;

class InvalidDefine
{
    public static Vector2 InvalidPoint()
    {
        return new Vector2(10000, 10000);
    }

    public static Vector3 InvalidVector3()
    {
        return new Vector3(10000, 10000, 10000);
    }


    public static int InvalidInt32()
    {
        return int.MinValue;
    }

	public static int InvaidInt4()
	{
		return ushort.MaxValue;
	}

    public static int InvalidDBIndex()
    {
        return 0;
    }

    public static int InvalidValue()
    {
        return InvalidInt32();
    }


    public static int InvalidHTTPRequestHandle()
    {
        return 268435455;
    }


    public static int InvalidInterfereIndex()
    {
        return int.MaxValue;
    }
}
