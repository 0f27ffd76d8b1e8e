/*
 * Holds a preview ball's direction and its renderer.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class PreviewBallComponent
    {
        public Vector3 Direct;
        public SpriteRenderer Renderer;

        public PreviewBallComponent(Vector3 direct, SpriteRenderer renderer)
        {
            Direct = direct;
            Renderer = renderer;
        }
    }
}
