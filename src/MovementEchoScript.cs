/*
 * Plays an echo of a sprite: TriggerEcho copies the given renderer's sprite, color and flip flags
 * onto this object's child renderer, moves the child named EchoImg back onto the parent's position
 * and fires the animator's Start trigger. DestroySelf hands the object back to the pool,
 * deactivated, instead of destroying it.
 */
using UnityEngine;

public class MovementEchoScript : MonoBehaviour
{
    public float echoSpeed;
    /// <summary>
    /// Called when the movement echo needs to start animating
    /// </summary>
    /// <param name="rendererForEcho"></param>
    public void TriggerEcho(SpriteRenderer rendererForEcho)
    {
        SpriteRenderer childRenderer = transform.GetComponentInChildren<SpriteRenderer>();
        childRenderer.sprite = rendererForEcho.sprite;
        childRenderer.color = rendererForEcho.color;
        childRenderer.flipX = rendererForEcho.flipX;
        childRenderer.flipY = rendererForEcho.flipY;

        CenterParentPosition();

        Animator animator = GetComponent<Animator>();
        animator.SetTrigger("Start");
    }

    void CenterParentPosition()
    {
        Transform echoTransform = transform.Find("EchoImg");
        echoTransform.position = transform.position;
    }

    void DestroySelf()
    {
        ObjectPoolManager.OPM.ReturnPoolObject(gameObject, ObjectPoolManager.ObjectType.Echo);
    }
}
