/*
 * Describes an obstacle type as an asset: an id, a prefab, a width and height, and one block of
 * settings per behaviour. Each block derives from ComponentData, so every block carries the
 * IsContain flag next to its own fields. Sound and hit-point sprites are referenced through the
 * same structure.
 */
namespace DORLAVIA
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "ObstacleType/ObstacleTypeData")]
    public class ObstacleTypeData : ScriptableObject
    {
        public int Id;
        public GameObject Prefab;

        public int Width;
        public int Height;

        public AddBallData      AddBall;
        public ChangeDirectData ChangeDirect;
        public ExploseData      Explose;
        public HitPointData     HitPoint;
        public LaserData        Laser;
        public RotateData       Rotate;
        public ShadowData       Shadow;
        public StaticObstacleData StaticObstacle;
        public HoleData Hole;
        public SoundData Sound;
    }

    [System.Serializable]
    public class ComponentData
    {
        /// <summary>
        /// Shared flag inherited by every behaviour block. For ShadowData it is the only field.
        /// </summary>
        public bool IsContain;
    }


    [System.Serializable]
    public class HitPointData : ComponentData
    {
        public GameObject HpPrefab;
        /// <summary>
        /// Refers to a SpriteHitPointData asset, which holds a plain sprite array.
        /// </summary>
        public SpriteHitPointData SpriteHp;
    }

    [System.Serializable]
    public class RotateData : ComponentData
    {
        public bool IsClockwise;
        public float Speed;
    }

    [System.Serializable]
    public class LaserData : ComponentData
    {
        public GameObject LaserPrefab;

        /// <summary>
        /// LaserData and ExploseData both use the LaserType enum for their Type field.
        /// </summary>
        public LaserType Type;
    }

    [System.Serializable]
    public class ExploseData : ComponentData
    {
        public GameObject PrefabLine;
        /// <summary>
        /// ExploseData holds two prefabs, one for a line and one for an area, next to its
        /// LaserType.
        /// </summary>
        public GameObject PrefabArea;

        public LaserType Type;
    }

    [System.Serializable]
    public class ChangeDirectData : ComponentData
    {
        /// <summary>
        /// Two angles that bound a range, stored as separate minimum and maximum values.
        /// </summary>
        public float AngleMin;
        public float AngleMax;
    }

    [System.Serializable]
    public class AddBallData : ComponentData
    {
        public GameObject BallPrefab;
    }

    [System.Serializable]
    public class StaticObstacleData : ComponentData
    {
        public bool IsGoThrough;
    }

    [System.Serializable]
    public class ShadowData : ComponentData
    {
    }

    [System.Serializable]
    public class HoleData : ComponentData
    {
        public bool IsBlackHole;
    }

    [System.Serializable]
    public class SoundData : ComponentData
    {
        public AudioClip Audio;
    }
}
