/*
 * Holds the single review choice passed to the constructor in a public field.
 */
using UnityEngine;

public class ReviewPressedEventArgs
{
    public enum ReviewType { Yes, NoYes, NoNo }
    public ReviewType reviewType;

    public ReviewPressedEventArgs(ReviewType review)
    {
        reviewType = review;
    }

}
