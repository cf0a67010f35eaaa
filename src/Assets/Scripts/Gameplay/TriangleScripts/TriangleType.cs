/*
 * Keeps a triangle's look, tag and layer in step with gameplay events. Start copies sprites and
 * colours from several triangle prefabs supplied by GameplayController.GPC, and the event handlers
 * and SetTriangleToFixed later reapply those cached values, so they depend on Start having run
 * first. After a stick, HandleTriangleStickEnd picks a tag, layer, colour and sprite from the
 * triangle's type name and from whether its parent is the gameplay triangles parent. When a level
 * is won, plain attached triangles lose their sprite, and GetTriangleBaseType reads the current
 * tag and layer back into a base type.
 */
using Assets.Scripts.Tools;
using UnityEngine;

namespace Assets.Scripts.Gameplay.TriangleScripts
{
    public class TriangleType : MonoBehaviour
    {
        /// <summary>
        /// Set per triangle; its enum name, not its numeric value, drives the substring checks in
        /// HandleTriangleStickEnd.
        /// </summary>
        public Triangle.TRIANGLETYPES type;

        // For restoring colors
        private Sprite _fixedSprite;
        private Color _fixedColor;

        private Sprite _merrySprite;
        private Color _merryColor;

        private Sprite _normalSprite;
        private Color _normalColor;

        private Sprite _moveBombSprite;
        private Sprite _mirrorSprite;
        private Color _mirrorColor;

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable means only enabled triangles react to
        /// stick and win events.
        /// </summary>
        public void OnEnable()
        {
            EventManager.OnTriangleStickEnd += HandleTriangleStickEnd;
            EventManager.OnLevelWon += HandleLevelWon;
        }

        public void OnDisable()
        {
            EventManager.OnTriangleStickEnd -= HandleTriangleStickEnd;
            EventManager.OnLevelWon -= HandleLevelWon;
        }

        /// <summary>
        /// The merry look is read from the MerryGoLeft prefab and the move bomb sprite from
        /// MoveBomb1; no move bomb colour is cached because the stick handler uses
        /// Constants.Colors.MoveBomb for it.
        /// </summary>
        public void Start()
        {
            GameObject fixedPrefab = GameplayController.GPC.GetTrianglePrefabForType(Triangle.TRIANGLETYPES.Fixed);
            GameObject merryPrefab = GameplayController.GPC.GetTrianglePrefabForType(Triangle.TRIANGLETYPES.MerryGoLeft);
            GameObject normalPrefab = GameplayController.GPC.GetTrianglePrefabForType(Triangle.TRIANGLETYPES.Normal);
            GameObject moveBombPrefab = GameplayController.GPC.GetTrianglePrefabForType(Triangle.TRIANGLETYPES.MoveBomb1);
            GameObject mirrorPrefab = GameplayController.GPC.GetTrianglePrefabForType(Triangle.TRIANGLETYPES.Mirror);

            SpriteRenderer fixedRenderer = fixedPrefab.GetComponent<SpriteRenderer>();
            SpriteRenderer merryRenderer = merryPrefab.GetComponent<SpriteRenderer>();
            SpriteRenderer normalRenderer = normalPrefab.GetComponent<SpriteRenderer>();
            SpriteRenderer moveBombRenderer = moveBombPrefab.GetComponent<SpriteRenderer>();
            SpriteRenderer mirrorRenderer = mirrorPrefab.GetComponent<SpriteRenderer>();

            _fixedSprite = fixedRenderer.sprite;
            _fixedColor = fixedRenderer.color;
            _merrySprite = merryRenderer.sprite;
            _merryColor = merryRenderer.color;
            _normalSprite = normalRenderer.sprite;
            _normalColor = normalRenderer.color;
            _mirrorSprite = mirrorRenderer.sprite;
            _mirrorColor = mirrorRenderer.color;
            _moveBombSprite = moveBombRenderer.sprite;
        }

        /// <summary>
        /// The sprite is cleared only when all three hold: the object is tagged attached, its name
        /// lacks the merry prefix and it is not on the fixed layer, so merry and fixed triangles
        /// stay visible.
        /// </summary>
        private void HandleLevelWon()
        {
            // don't remove sprite from the merry go round or fixed triangle
            if (gameObject.tag == Constants.TAG_ATTACHED_TRIANGLE &&
                    !gameObject.name.Contains(Constants.MERRY_GO_NAME_PREFIX) &&
                    gameObject.layer != LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER))
            {
                SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
                renderer.sprite = null;
            }
        }

        private void HandleTriangleStickEnd()
        {
            // The branches below match substrings of the enum name, so one check covers a family:
            // FixedStickyLeft contains "Fixed" and MerryGoTop contains "Merry". Fixed is tested
            // before Merry, so a name containing both gets the fixed look.
            string typeName = type.ToString();

            bool isMerry = typeName.Contains("Merry");
            bool isFixed = typeName.Contains("Fixed");

            // Triangles under the gameplay triangles parent keep the look of their own kind; all
            // others are treated as attached to a cube.
            bool onGameplayScreen = gameObject.transform.parent.name.Equals(Constants.GAMEPLAY_TRIANGLES_PARENT);

            if (onGameplayScreen)
            {
                if (isFixed)
                {
                    SetTriangleProperties(Constants.TAG_NORMAL_TRIANGLE, Constants.FIXED_TRIANGLES_LAYER, _fixedColor, _fixedSprite);
                }
                else if (isMerry)
                {
                    SetTriangleProperties(Constants.TAG_MERRY_GO, Constants.TRIANGLE_LAYER, _merryColor, _merrySprite);
                }
                else if (typeName.Contains("Mirror"))
                {
                    // coming from direct input
                    if (gameObject.CompareTag(Constants.TAG_MIRROR_TRIANGLE))
                    {
                        SetTriangleProperties(Constants.TAG_MIRROR_TRIANGLE, Constants.TRIANGLE_LAYER, Constants.Colors.Mirror, _mirrorSprite);
                    }
                    else
                    {

                        // A mirror that no longer carries the mirror tag is turned into a plain
                        // normal triangle with the default colour.
                        SetTriangleProperties(Constants.TAG_NORMAL_TRIANGLE, Constants.TRIANGLE_LAYER, Constants.Colors.Default, _normalSprite);
                    }
                }
                else if (typeName.Contains("MoveBomb"))
                {
                    // With moves left the bomb gets the move bomb tag, colour and cached sprite;
                    // with zero moves this event leaves it untouched.
                    MoveBombTriangleScript script = GetComponent<MoveBombTriangleScript>();

                    // if a bomb has no moves remaining, leave it as it is
                    if (script.MovesRemaining == 0)
                    {
                        return;
                    }
                    else
                    {
                        SetTriangleProperties(Constants.TAG_MOVE_BOMB_TRIANGLE, Constants.TRIANGLE_LAYER, Constants.Colors.MoveBomb, _moveBombSprite);
                    }
                }
                else
                {
                    // Any other type, such as the sticky ones, falls back to the normal look, and
                    // its particles are reset to the default colour.
                    SetTriangleProperties(Constants.TAG_NORMAL_TRIANGLE, Constants.TRIANGLE_LAYER, _normalColor, _normalSprite);
                    TriangleUtils.ChangeParticleSystemColor(gameObject, Constants.Colors.Default);
                }
            }
            else if (TriangleUtils.IsObjectAttachedToFixed(gameObject))
            {
                // Off the gameplay screen, attachment to a fixed triangle takes priority over the
                // type: the triangle gets the attached tag on the fixed layer with the fixed
                // sprite and colour.
                SetTriangleProperties(Constants.TAG_ATTACHED_TRIANGLE, Constants.FIXED_TRIANGLES_LAYER, _fixedColor, _fixedSprite);
                TriangleUtils.ChangeParticleSystemColor(gameObject, Constants.Colors.FixedParticles);
            }
            else if (typeName.Contains("Merry"))
            {
                // Attached merry triangles keep the merry sprite but take the attached colour;
                // because that sprite is the cached merry one, SetTriangleProperties also moves it
                // to the merry z and tints its ring with the attached colour.
                SetTriangleProperties(Constants.TAG_ATTACHED_TRIANGLE, Constants.TRIANGLE_LAYER, Constants.Colors.Attached, _merrySprite);
            }
            else
            {
                SetTriangleProperties(Constants.TAG_ATTACHED_TRIANGLE, Constants.TRIANGLE_LAYER, Constants.Colors.Attached, _normalSprite);
                TriangleUtils.ChangeParticleSystemColor(gameObject, Constants.Colors.Attached);
            }
        }

        /// <summary>
        /// Tested in order: the Fixed layer wins over any tag, so an attached triangle on that
        /// layer reports Fixed; mirror, move bomb and other tags fall through to Normal.
        /// </summary>
        public Triangle.TriangleBaseType GetTriangleBaseType()
        {
            Triangle.TriangleBaseType retVal;

            if (gameObject.layer == LayerMask.NameToLayer("Fixed"))
            {
                retVal = Triangle.TriangleBaseType.Fixed;
            }
            else if (gameObject.CompareTag(Constants.TAG_ATTACHED_TRIANGLE))
            {
                retVal = Triangle.TriangleBaseType.Attached;
            }
            else if (gameObject.CompareTag(Constants.TAG_MERRY_GO))
            {
                retVal = Triangle.TriangleBaseType.Merry;
            }
            else
            {
                retVal = Triangle.TriangleBaseType.Normal;
            }

            return retVal;
        }

        /// <summary>
        /// Uses the normal tag with the fixed layer, the same result a fixed triangle gets after a
        /// stick on the gameplay screen.
        /// </summary>
        public void SetTriangleToFixed()
        {
            SetTriangleProperties(Constants.TAG_NORMAL_TRIANGLE, Constants.FIXED_TRIANGLES_LAYER, _fixedColor, _fixedSprite);
        }

        /// <summary>
        /// Merry handling is keyed on reference equality with the cached merry sprite, so any
        /// caller passing that sprite gets the z change and ring tint. The main renderer and the
        /// background child then get the same sprite, and the background also the same colour; a
        /// missing background child is logged by GetRendererFromChildObject and skipped here.
        /// </summary>
        private void SetTriangleProperties(string tag, string layer, Color color, Sprite sprite)
        {
            // need to make adjustment to merry go round triangle
            if (sprite == _merrySprite)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, Constants.ZIndexs.MERRY_GO_Z);

                Transform ringChild = transform.Find(Constants.MERRY_GO_RING_NAME);
                SpriteRenderer ringChildRenderer = ringChild.GetComponent<SpriteRenderer>();
                ringChildRenderer.color = color;
            }

            SetTriangleProperties(tag, layer, color);

            SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
            renderer.sprite = sprite;

            SpriteRenderer bgRenderer = UnityUtils.GetRendererFromChildObject(gameObject, Constants.TRIANGLE_BACKGROUND_IMG_NAME);
            if (bgRenderer != null)
            {
                bgRenderer.sprite = sprite;
                bgRenderer.color = color;
            }
        }

        /// <summary>
        /// Changes tag, layer and main colour but leaves the sprite alone; the layer name is turned
        /// into a layer index through LayerMask.NameToLayer.
        /// </summary>
        private void SetTriangleProperties(string tag, string layer, Color color)
        {
            gameObject.tag = tag;
            gameObject.layer = LayerMask.NameToLayer(layer);

            SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
            renderer.color = color;
        }
    }
}
