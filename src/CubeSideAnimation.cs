/*
 * Colours the two triangle halves of a cube side and drives its blend animation. SetCubeSides
 * reduces the two triangle base types to one result and paints both triangles' base, ring and
 * element renderers with the palette for that result. StartAnimation and StartReverseAnimation set
 * a pair of Animator bools in opposite directions.
 */
using UnityEngine;

public class CubeSideAnimation : MonoBehaviour
{
    [Header("Triangle One Components")]
    public SpriteRenderer TriOneBase;
    public SpriteRenderer TriOneRing;
    public SpriteRenderer[] TriOneElements;

    [Header("Triangle Two Components")]
    public SpriteRenderer TriTwoBase;
    public SpriteRenderer TriTwoRing;
    public SpriteRenderer[] TriTwoElements;

    public void SetCubeSides(Triangle.TriangleBaseType triangleOne, Triangle.TriangleBaseType triangleTwo)
    {
        // The result starts as Attached and becomes Fixed if either triangle is Fixed; every other
        // pair, including Normal, Merry or Warp ones, stays Attached, so both triangles always get
        // the same colours.
        Triangle.TriangleBaseType result = Triangle.TriangleBaseType.Attached;
        if (triangleOne == Triangle.TriangleBaseType.Fixed || triangleTwo == Triangle.TriangleBaseType.Fixed)
        {
            result = Triangle.TriangleBaseType.Fixed;
        }
        else if (triangleOne == Triangle.TriangleBaseType.Normal || triangleTwo == Triangle.TriangleBaseType.Normal)
        {
            result = Triangle.TriangleBaseType.Attached;
        }

        SetColorsForTriangle(result, TriOneBase, TriOneRing, TriOneElements);
        SetColorsForTriangle(result, TriTwoBase, TriTwoRing, TriTwoElements);
    }

    public void StartAnimation()
    {
        // One bool is set true and the other false in the same call, so the Animator is never
        // asked for both directions at once.
        GetComponent<Animator>().SetBool("Blend", true);
        GetComponent<Animator>().SetBool("ReverseBlend", false);
    }

    public void StartReverseAnimation()
    {
        GetComponent<Animator>().SetBool("ReverseBlend", true);
        GetComponent<Animator>().SetBool("Blend", false);
    }

    /// <summary>
    /// Groups each variant with its family: plain and sticky types map to Normal, Fixed variants to
    /// Fixed, MerryGo variants to Merry, WarpTriangle to Warp, and anything else, such as Mirror or
    /// MoveBomb types, to Attached.
    /// </summary>
    private Triangle.TriangleBaseType ConvertFromTrianlgeTypeToBaseType(Triangle.TRIANGLETYPES type)
    {
        switch (type)
        {
            case Triangle.TRIANGLETYPES.Normal:
            case Triangle.TRIANGLETYPES.StickyLeft:
            case Triangle.TRIANGLETYPES.StickyRight:
            case Triangle.TRIANGLETYPES.StickyBottom:
            case Triangle.TRIANGLETYPES.Sticky2Left:
            case Triangle.TRIANGLETYPES.Sticky2Right:
            case Triangle.TRIANGLETYPES.Sticky2Bottom:
            case Triangle.TRIANGLETYPES.Sticky3:
                return Triangle.TriangleBaseType.Normal;

            case Triangle.TRIANGLETYPES.Fixed:
            case Triangle.TRIANGLETYPES.FixedStickyLeft:
            case Triangle.TRIANGLETYPES.FixedStickyRight:
            case Triangle.TRIANGLETYPES.FixedStickyBottom:
            case Triangle.TRIANGLETYPES.FixedSticky2Left:
            case Triangle.TRIANGLETYPES.FixedSticky2Right:
            case Triangle.TRIANGLETYPES.FixedSticky2Bottom:
            case Triangle.TRIANGLETYPES.FixedSticky3:
                return Triangle.TriangleBaseType.Fixed;

            case Triangle.TRIANGLETYPES.MerryGoTop:
            case Triangle.TRIANGLETYPES.MerryGoLeft:
            case Triangle.TRIANGLETYPES.MerryGoRight:
            case Triangle.TRIANGLETYPES.MerryGoLeftStickyBottom:
            case Triangle.TRIANGLETYPES.MerryGoRightStickyBottom:
            case Triangle.TRIANGLETYPES.MerryGoTopStickyBottom:
                return Triangle.TriangleBaseType.Merry;

            case Triangle.TRIANGLETYPES.WarpTriangle:
                return Triangle.TriangleBaseType.Warp;

            default:
                return Triangle.TriangleBaseType.Attached;
        }
    }

    private void SetColorsForTriangle(Triangle.TriangleBaseType triangleType, SpriteRenderer triangleBase, SpriteRenderer triangleRing, SpriteRenderer[] triElements)
    {
        Color baseColor;
        Color elementColor;
        // The ring stays clear unless the type is Merry, so only merry triangles show a ring;
        // Normal also hides its elements by making them clear.
        Color ringColor = Color.clear;

        switch (triangleType)
        {
            case Triangle.TriangleBaseType.Normal:
                baseColor = Constants.Colors.Default;
                elementColor = Color.clear;
                break;
            case Triangle.TriangleBaseType.Attached:
                baseColor = Constants.Colors.Attached;
                elementColor = Constants.Colors.Attached;
                break;
            case Triangle.TriangleBaseType.Fixed:
                baseColor = Constants.Colors.Fixed;
                elementColor = Constants.Colors.FixedElements;
                break;
            case Triangle.TriangleBaseType.Merry:
                baseColor = Constants.Colors.Merry;
                elementColor = Constants.Colors.MerryElements;
                ringColor = Constants.Colors.MerryElements;
                break;
            case Triangle.TriangleBaseType.Warp:
                baseColor = Constants.Colors.Warp;
                elementColor = Constants.Colors.WarpElements;
                break;
            // Any base type without an entry here throws, so a new TriangleBaseType value needs
            // its own colours added.
            default:
                throw new System.Exception("Unhandled triangle type: " + triangleType.ToString());
        }

        // Null renderers are skipped, so a side may lack a base, ring or some elements; the
        // element array itself must not be null.
        if (triangleBase != null)
        {
            triangleBase.color = baseColor;
        }

        if (triangleRing != null)
        {
            triangleRing.color = ringColor;
        }

        for (int i = 0; i < triElements.Length; i++)
        {
            if (triElements[i] != null)
            {
                triElements[i].color = elementColor;
            }
        }
    }
}
