/*
 * Serializable data record grouping a name, height and colour.
 */
using UnityEngine;

[System.Serializable]
public struct Character
{
    public string name;
    public float height;
    public Color colour;
}
