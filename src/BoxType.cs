/*
 * Lists the box kinds, whose integer values index the type sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

#region UI

public enum BoxType
{
    Empty = 0,
    Apple = 1,
    Shlem = 2,
    Roger = 3,
    Archer = 4
}
#endregion
