/*
 * Numbers the click states None, Began, Moved and Ended from 0 to 3.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

    #region UI

    enum ClickState
    {
        None = 0,
        Began = 1,
        Moved = 2,
        Ended = 3
    }
    #endregion
