/*
 * Caches the main camera and its orthographic view extents in world units as static properties,
 * and computes the same extents for any other camera on demand.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class CameraHelper
    {
        public static Camera MainCam { get; private set; }
        public static float MainCamHeight { get; private set; }
        public static float MainCamHalfHeight { get; private set; }
        public static float MainCamWidth { get; private set; }
        public static float MainCamHalfWidth { get; private set; }


        public static void SetMainCam(Camera camera)
        {
            MainCam = camera;
            // orthographicSize is half the view height, and width follows from aspect, so size 5
            // at aspect 1.6 gives half width 8 and width 16.
            MainCamHalfHeight = camera.orthographicSize;
            MainCamHeight = MainCamHalfHeight * 2;
            MainCamHalfWidth = camera.orthographicSize * camera.aspect;
            MainCamWidth = MainCamHalfWidth * 2;
        }
        
        public static float GetCamHeight(Camera cam)
        {
            return cam.orthographicSize * 2;
        }
        
        public static float GetCamWidth(Camera cam)
        {
            return cam.orthographicSize * cam.aspect * 2;
        }
    }
}
