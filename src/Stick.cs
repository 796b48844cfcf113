using System;
using UnityEngine;

/// <summary>
/// One side's link of a block: the sprite that shows its state and the animator that plays its
/// update.
/// </summary>
[Serializable]
public class Stick
{
    public SpriteRenderer body;
    public Animator animator;
}
