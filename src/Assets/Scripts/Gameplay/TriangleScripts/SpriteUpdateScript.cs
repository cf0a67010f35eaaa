/*
 * Makes this sprite copy the look of its sibling attached image, taking its sprite, colour and
 * flips plus the rotation of the sibling border. When the object is attached to a fixed triangle,
 * the sprite is cleared instead.
 */
using UnityEngine;
using Assets.Scripts.Tools;
using Assets.Scripts.Gameplay.TriangleScripts;

namespace Assets.Scripts.Gameplay.TriangleScripts {
	public class SpriteUpdateScript : MonoBehaviour {

		public void UpdateImg() {

			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
			if(TriangleUtils.IsObjectAttachedToFixed(gameObject)) {
				spriteRenderer.sprite = null;
				return;
			}

			Transform parentTransform = transform.parent;
			// Both sibling children must exist under the parent, or the lookups that follow will
			// fail.
			Transform attachedBorderTransform = parentTransform.Find(Constants.ATTACHED_BORDER_IMG_NAME);
			Transform attachedImgTransform = parentTransform.Find(Constants.ATTACHED_IMG_NAME);
			SpriteRenderer attachedImgSpriteRenderer = attachedImgTransform.GetComponent<SpriteRenderer>();

			transform.rotation = attachedBorderTransform.rotation;
			spriteRenderer.sprite = attachedImgSpriteRenderer.sprite;
			spriteRenderer.color = attachedImgSpriteRenderer.color;
			spriteRenderer.flipX = attachedImgSpriteRenderer.flipX;
			spriteRenderer.flipY = attachedImgSpriteRenderer.flipY;
		}
	}
}
