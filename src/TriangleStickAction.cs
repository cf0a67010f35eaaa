using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.TriangleScripts.Actions;
using Assets.Scripts.Tools;
using UnityEngine;

public class TriangleStickAction : TriangleActionBase
{
    private GameObject _otherTri;
    private string _triangleTag;
    private string _otherTag;
    private AnimationManager _animationManager;

    // StickTrianglesTogether moves each triangle, or the sticky parent it already has, under a new sticky parent
    private Transform _stuckOne;
    private Transform _stuckTwo;
    private Transform _previousParentOne;
    private Transform _previousParentTwo;
    private bool _hadAnimatorOne;
    private bool _hadAnimatorTwo;

    public TriangleStickAction(GameObject activeTri, GameObject otherTri) : base(activeTri)
    {
        _otherTri = otherTri;
        _triangleTag = activeTri.tag;
        _otherTag = otherTri.tag;
        _animationManager = Object.FindObjectOfType<AnimationManager>();

        _stuckOne = GetStuckObject(activeTri);
        _stuckTwo = GetStuckObject(otherTri);
        _previousParentOne = _stuckOne.parent;
        _previousParentTwo = _stuckTwo.parent;
        _hadAnimatorOne = HasAnimator(_stuckOne);
        _hadAnimatorTwo = HasAnimator(_stuckTwo);
    }

    public override void UndoAction()
    {
        Transform stickyParent = TriangleUtils.GetTopmostParent(triangle);

        _stuckOne.parent = _previousParentOne;
        _stuckTwo.parent = _previousParentTwo;
        GiveAnimatorBack(_stuckOne, _hadAnimatorOne);
        GiveAnimatorBack(_stuckTwo, _hadAnimatorTwo);
        GiveCornersBack(_stuckOne);
        GiveCornersBack(_stuckTwo);

        // The sticky parent made for this stick holds nothing now
        _animationManager.RemoveTriangleAnimator(stickyParent.gameObject);
        Object.Destroy(stickyParent.gameObject);

        triangle.tag = _triangleTag;
        _otherTri.tag = _otherTag;

        // Each triangle takes back the look and layer of its tag
        EventManager.RaiseEvent(EventManager.Events.TriangleStickEnd);
    }

    private static Transform GetStuckObject(GameObject tri)
    {
        Transform parent = TriangleUtils.GetTopmostParent(tri);
        return parent == null ? tri.transform : parent;
    }

    // The new group turned off corners where its triangles met: a loose triangle gets all of its
    // corners back, and a group it came from works its own out again
    private static void GiveCornersBack(Transform stuck)
    {
        if (stuck.CompareTag(Constants.TAG_STICKY_PARENT))
        {
            TriangleUtils.DisableOverlappingCircles(stuck.gameObject);
            return;
        }
        foreach (Transform child in stuck)
        {
            if (child.gameObject.layer == LayerMask.NameToLayer(Constants.CORNER_LAYER))
            {
                child.gameObject.SetActive(true);
            }
        }
    }

    private bool HasAnimator(Transform stuck)
    {
        return _animationManager.TriangleAnimators.Contains(stuck.GetComponent<Animator>());
    }

    private void GiveAnimatorBack(Transform stuck, bool hadAnimator)
    {
        if (hadAnimator && !HasAnimator(stuck))
        {
            _animationManager.AddTriangleAnimator(stuck.gameObject, false);
        }
    }
}
