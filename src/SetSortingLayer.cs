using UnityEngine;

/// <summary>
/// Sorting layer names kept as string constants so every caller uses one spelling.
/// </summary>
public class SortingLayers
{
    public const string Default = "Default";
    public const string Windows = "Windows";
    public const string Level = "Level";
    public const string Grid = "Grid";
}

/// <summary>
/// Tag name string constant, in the same style as the layer names.
/// </summary>
public class TAGS
{
	public const string DRAGGABLE = "DRAGGABLE";
}
