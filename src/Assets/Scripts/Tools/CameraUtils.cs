/*
 * Positions and switches the game's cameras. CenterCamera scans the level grid for filled
 * triangles and win cells, moves the main camera to the middle of their world-space bounds, shifts
 * the 3D camera by that move scaled into its own units, and re-centers the main camera's
 * background child. SwitchTo3DCamera and SwitchTo2DCamera swap which camera renders and which
 * controller runs, using the shared CameraIs2D flag to ignore repeated calls. The PanCamera
 * coroutines move a camera along an animation curve over time, raising start and done events
 * around the move.
 */
using Assets.Scripts.Gameplay;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Tools
{
    public static class CameraUtils
    {
        /// <summary>
        /// Shared mode flag read and written by both switch methods; it starts true, so calling
        /// SwitchTo2DCamera first does nothing.
        /// </summary>
        public static bool CameraIs2D = true;

        public static void CenterCamera()
        {
            var level = GameplayState.GPS.Level;
            var gameHeight = level.gameHeight;
            var gameWidth = level.gameWidth;

            // Determine the left, right, up, and down of the level (min and max in this case)
            var xLeft = 100000f;
            var xRight = -100000f;
            // If no cell qualifies, all four bounds keep these starting values, and because
            // float.MinValue is the negation of float.MaxValue the computed center comes out as
            // (0, 0).
            var yUp = float.MaxValue;
            var yDown = float.MinValue;

            for (var i = 0; i < gameWidth; i++)
            {
                for (var j = 0; j < gameHeight; j++)
                {
                    var worldPosition =
                        (Vector3)GameGridUtils.ConvertGridCoordToWorld(i, j);
                    // Treat filled triangles and win cells as bounding points for camera centering
                    if (level.triangleGrid[i][j].triangleType != default(Triangle.TRIANGLETYPES)
                        || level.winConfiguration[i, j] == 1)
                    {
                        var worldX = worldPosition.x;
                        var worldY = worldPosition.y;
                        if (worldX < xLeft)
                            xLeft = worldX;
                        if (worldX > xRight)
                            xRight = worldX;
                        if (worldY < yUp)
                            yUp = worldY;
                        if (worldY > yDown)
                            yDown = worldY;
                    }
                }
            }

            // Adjust the camera so that it is centered between the four edges
            // calculated above
            var x = (xLeft + xRight) / 2;
            var z = Camera.main.transform.position.z;
            var y = (yUp + yDown) / 2;
            // Offsets are taken from the camera's position before it moves: with qualifying cells
            // at world x 0 and 10 and the camera at x 9, the new x is 5, xOffsetNum is 4 and
            // xOffset is 4 divided by TRIANGLE_WIDTH.
            var xOffsetNum = Camera.main.transform.position.x - x;
            var xOffset = xOffsetNum / Constants.TRIANGLE_WIDTH;
            var yOffsetNum = Camera.main.transform.position.y - y;
            var yOffset = yOffsetNum / 54.65507f;
            Camera.main.transform.position = new Vector3(x, y, z);
            var secondCam = Get3DCamera();
            // The x offset is added to the 3D camera's local x, while the y offset is both
            // subtracted from its y and added to its z, so a vertical move of the 2D camera
            // becomes a combined y and z shift.
            secondCam.transform.localPosition =
                new Vector3(
                    secondCam.transform.localPosition.x + xOffset,
                    secondCam.transform.localPosition.y - yOffset,
                    secondCam.transform.localPosition.z + yOffset);

            // Center the background image (will need to be adjusted later for
            // variable level sizes)
            var camTriCoord =
                GameGridUtils.ConvertWorldToGridCoord(Camera.main.transform.position);
            // The grid coordinate under the camera is moved four rows in y, truncated to ints by
            // the casts below, and converted back to a sprite-center world position for the
            // background.
            camTriCoord.y += 4;
            var bg = Camera.main.transform.Find(
                "BackgroundSlideLines");
            var bgCenter = (Vector3)GameGridUtils.ConvertGridCoorToWorldSpriteCenter(
                (int)camTriCoord.x, (int)camTriCoord.y);
            // Only the background's x and y change; its z is kept, and nothing moves if the main
            // camera has no child with that name.
            if (bg)
            {
                var target = new Vector3(bgCenter.x, bgCenter.y,
                    bg.position.z);
                bg.position = target;
            }
        }

        public static void SwitchTo3DCamera()
        {
            if (CameraIs2D)
                CameraIs2D = false;
            else
                return;

            // The controller is fetched through Camera.main before the camera is disabled, because
            // Camera.main only returns enabled cameras.
            var controller = Camera.main.GetComponent<TriangleController>();
            controller.enabled = false;
            Camera.main.enabled = false;
            var cam3D = GameObject.Find(Constants.CAMERA_3D_NAME);
            if (cam3D != null)
            {
                cam3D.GetComponent<Camera>().enabled = true;
            }

            var cubeController = Object.FindObjectOfType<CubeController>();
            cubeController.enabled = true;
        }

        public static void SwitchTo2DCamera()
        {
            if (!CameraIs2D)
                CameraIs2D = true;
            else
                return;

            var controller = Object.FindObjectOfType<TriangleController>();
            controller.enabled = true;
            // Looked up by name rather than through Camera.main, since the 2D camera is disabled
            // at this point and Camera.main would not return it.
            var cam2D = GameObject.Find("Main Camera");
            if (cam2D != null)
            {
                cam2D.GetComponent<Camera>().enabled = true;
            }
            var cam3D = GameObject.Find(Constants.CAMERA_3D_NAME);
            if (cam3D != null)
            {
                cam3D.GetComponent<Camera>().enabled = false;
            }

            var cubeController = Object.FindObjectOfType<CubeController>();
            cubeController.enabled = false;
        }

        public static Camera Get2DCamera()
        {
            var camera2DObj = GameObject.Find(Constants.CAMERA_2D_NAME);
            if (camera2DObj != null)
            {
                return camera2DObj.GetComponent<Camera>();
            }

            return null;
        }

        public static Camera Get3DCamera()
        {
            var camera3dObj = GameObject.Find(Constants.CAMERA_3D_NAME);
            if (camera3dObj != null)
            {
                return camera3dObj.GetComponent<Camera>();
            }

            return null;
        }

        public static void SetCameraPosition(Camera cam, Vector2 position)
        {
            cam.transform.position = new Vector3(position.x, position.y,
                cam.transform.position.z);
        }

        /// <summary>
        /// Run through StartCoroutine; each frame evaluates the curve at the elapsed fraction of
        /// duration and lerps from the camera's position when the pan began toward finish, keeping
        /// z unchanged.
        /// </summary>
        public static IEnumerator PanCamera(Camera cam, Vector2 finish, float duration, AnimationCurve curve)
        {
            EventManager.RaiseEvent(EventManager.Events.CameraStartPanning);
            Vector3 target = new Vector3(finish.x, finish.y, cam.transform.position.z);
            var start = new Vector3(cam.transform.position.x, cam.transform.position.y, cam.transform.position.z);
            float t = 0;
            while (t < duration)
            {
                float timeValue = curve.Evaluate(t / duration);
                Vector3 newPosition = Vector3.Lerp(start, target, timeValue);
                cam.transform.position = newPosition;
                t += Time.deltaTime;
                yield return null;
            }
            // The loop ends as soon as t reaches duration, usually before the curve is sampled at
            // 1, so the camera is snapped onto finish; when duration is zero or negative the loop
            // never runs and only this snap happens.
            cam.transform.position = new Vector3(finish.x, finish.y, cam.transform.position.z);
            EventManager.RaiseEvent(EventManager.Events.CameraDonePanning);
        }

        public static IEnumerator PanCamera(Camera cam, Vector2 start, Vector2 finish, float duration, AnimationCurve curve)
        {
            // The camera jumps to start first, so the pan always begins there no matter where the
            // camera was.
            cam.transform.position = new Vector3(start.x, start.y, cam.transform.position.z);
            EventManager.RaiseEvent(EventManager.Events.CameraStartPanning);
            Vector3 target = new Vector3(finish.x, finish.y, cam.transform.position.z);
            var t = 0f;
            while (t < duration)
            {
                var timeValue = curve.Evaluate(t / duration);
                var newPosition = Vector3.Lerp(new Vector3(start.x, start.y, target.z), target, timeValue);
                cam.transform.position = newPosition;
                t += Time.deltaTime;
                yield return null;
            }
            cam.transform.position = new Vector3(finish.x, finish.y, cam.transform.position.z);
            EventManager.RaiseEvent(EventManager.Events.CameraDonePanning);
        }
    }
}
