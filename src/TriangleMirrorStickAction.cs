using UnityEngine;

public class TriangleMirrorStickAction : TriangleStickAction
{
    private GameObject _otherMirror;
    private string _otherMirrorTag;

    public TriangleMirrorStickAction(GameObject stuckMirror, GameObject otherTri, GameObject otherMirror) : base(stuckMirror, otherTri)
    {
        _otherMirror = otherMirror;
        _otherMirrorTag = otherMirror.tag;
    }

    public override void UndoAction()
    {
        // HandleStickyTouching swapped the tags of the mirror pair, so the mirror left loose gets its tag back too
        _otherMirror.tag = _otherMirrorTag;
        base.UndoAction();
    }
}
