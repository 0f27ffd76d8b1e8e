/*
 * Sets single position components on Transforms and RectTransforms, maps a world point into a
 * canvas's local space, and sizes or scales sprites to fit a grid of cells. Each setter reads the
 * position, changes one component and writes it back, since Unity returns these positions as
 * struct copies. GetScaleSpriteFit builds on GetSizeGridsFit to turn a grid's total size into a
 * per-axis scale.
 */
using UnityEngine;

namespace DORLAVIA
{
    public static class TransformHelper
    {
        public static Vector3 WorldToCanvasPos(this RectTransform rectT, Camera camera, Vector3 worldPos)
        {
            Vector2 localPos;

            // The point goes from world to screen through camera, then into the local space of
            // rectT's parent, not rectT itself; z of the returned vector is 0.
            Vector2 screenPos = camera.WorldToScreenPoint(worldPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectT.transform.parent as RectTransform, 
                screenPos, 
                camera, 
                out localPos);

            return localPos;
        }
        public static void SetAnchorPosX(RectTransform transform, float posX)
        {
            var pos = transform.anchoredPosition;
            pos.x = posX;

            transform.anchoredPosition = pos;
        }
        
        public static void SetAnchorPosY(RectTransform transform, float posY)
        {
            var pos = transform.anchoredPosition;
            pos.y = posY;

            transform.anchoredPosition = pos;
        }
        
        public static void SetX(Transform transform, float posX)
        {
            var pos = transform.position;
            pos.x = posX;

            transform.position = pos;
        }
        
        public static void SetLocalX(Transform transform, float posX)
        {
            var pos = transform.localPosition;
            pos.x = posX;

            transform.localPosition = pos;
        }

        public static void SetY(Transform transform, float posY)
        {
            var pos = transform.position;
            pos.y = posY;
            
            transform.position = pos;
        }

        public static void SetLocalY(Transform transform, float posY)
        {
            var pos = transform.localPosition;
            pos.y = posY;

            transform.localPosition = pos;
        }
        
        public static void SetZ(Transform transform, float posZ)
        {
            var pos = transform.position;
            pos.z = posZ;

            transform.position = pos;
        }
        
        public static void SetLocalZ(Transform transform, float posZ)
        {
            var pos = transform.localPosition;
            pos.z = posZ;

            transform.localPosition = pos;
        }
        
        public static Vector3 GetSizeGridsFit(Vector2 gridSize, int width, int height, float space)
        {
            // space is a fraction of cell size, with width - 1 gaps: cell width 2, width 3 and
            // space 0.1 give 6 + 0.4 = 6.4.
            float totalWidth = (width * gridSize.x) + ((width - 1) * space * gridSize.x);
            float totalHeight = (height * gridSize.y) + ((height - 1) * space * gridSize.y);
            
            return new Vector3(totalWidth, totalHeight, 0);
        }

        public static Vector3 GetScaleSpriteFit(Sprite sprite, Vector2 gridSize, int width, int height, float space, float angleZ = 0)
        {
            float widthRatio;
            float heightRatio;
            
            Vector3 size = GetSizeGridsFit(gridSize, width, height, space);
            
            // Quarter turns swap axes: with grid size (4, 2) and sprite bounds (1, 2) at 90,
            // widthRatio is 2 / 1 = 2 and heightRatio 4 / 2 = 2; only these exact angles swap.
            if (angleZ == 90 || angleZ == 270 || angleZ == -90)
            {
                 widthRatio = (1f * size.y) / sprite.bounds.size.x;
                 heightRatio = (1f * size.x) / sprite.bounds.size.y;
            }
            else
            {
                 widthRatio = (1f * size.x) / sprite.bounds.size.x;
                 heightRatio = (1f * size.y) / sprite.bounds.size.y;
            }
            
            return new Vector3(widthRatio, heightRatio, 1);
        }
    }
}
