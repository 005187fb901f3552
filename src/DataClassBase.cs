/*
 * ScriptableObject base that gives data assets a public integer DATA_VERSION field.
 */
using UnityEngine;

public class DataClassBase : ScriptableObject
{
    public int DATA_VERSION;
}
