/*
 * An implicit bool conversion lets code write if (obj) to test a Nullable reference for null.
 */
using UnityEngine;

public class Nullable
{
    public static implicit operator bool(Nullable o)
    {
        return !(o == null);
    }
}
