// Stand-in for the tk2d 2D toolkit: sprites, text meshes, masks and UI items, with the host's
// press and release. Not a rebuild of the plug-in.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerCenter, UpperCenter }
}

public class tk2dSprite : tk2dBaseSprite
{
    public string spriteName;
    public void SetSprite(string name) { spriteName = name; }
}

public class tk2dUIMask : MonoBehaviour
{
    public tk2dBaseSprite.Anchor anchor;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public int timesPlayed;
    public void Play() { timesPlayed++; }
}

public class tk2dUIManager
{
    public static tk2dUIManager Instance { get; } = new tk2dUIManager();
    internal readonly HashSet<tk2dUIItem> pressed = new HashSet<tk2dUIItem>();

    public event Action OnAnyPress;

    internal void AnyPress() { if (OnAnyPress != null) OnAnyPress(); }

    /// <summary>The item's children's presses end without a click.</summary>
    public void OverrideClearAllChildrenPresses(tk2dUIItem item)
    {
        pressed.RemoveWhere(child => child.ParentItem == item);
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;
    public event Action<tk2dUIItem> OnClickUIItem;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnReleaseUIItem;
    public bool registerPressFromChildren;

    bool isChild;
    tk2dUIItem manualParent;

    internal tk2dUIItem ParentItem { get { return isChild ? manualParent : null; } }

    public void InternalSetIsChildOfAnotherUIItem(bool state) { isChild = state; }

    public void ManuallySetParent(tk2dUIItem parent) { manualParent = parent; }

    /// <summary>(host) A finger comes down on the item.</summary>
    public void Press()
    {
        tk2dUIManager.Instance.pressed.Add(this);
        tk2dUIManager.Instance.AnyPress();
        if (OnDownUIItem != null) OnDownUIItem(this);
        tk2dUIItem parent = ParentItem;
        if (parent != null && parent.registerPressFromChildren && parent.OnDownUIItem != null)
            parent.OnDownUIItem(parent);
    }

    /// <summary>(host) The finger lifts: release, then the click unless the press was cleared.</summary>
    public void Release()
    {
        bool click = tk2dUIManager.Instance.pressed.Remove(this);
        if (OnReleaseUIItem != null) OnReleaseUIItem(this);
        tk2dUIItem parent = ParentItem;
        if (parent != null && parent.registerPressFromChildren && parent.OnReleaseUIItem != null)
            parent.OnReleaseUIItem(parent);
        if (click)
        {
            if (OnClick != null) OnClick();
            if (OnClickUIItem != null) OnClickUIItem(this);
        }
    }
}
