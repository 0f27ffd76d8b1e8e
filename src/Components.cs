/*
 * Stores each kind of per-object data in its own map, keyed by an integer object ID, so an object
 * is the set of entries that share its ID across the static maps in Components. ComponentMap
 * rebuilds its ID array only after an Add or an actual removal, and returns the same array
 * instance until then. Components.Remove walks every registered map, so one call clears all of an
 * object's data.
 */
using System.Collections.Generic;

namespace DORLAVIA
{
    public class ComponentMap<TComponent> : IComponentMap
    {
        /// <summary>
        /// Cached copy of the keys; it is valid only while m_IsChanged is false.
        /// </summary>
        int[] m_ArrayObjID;

        Dictionary<int, TComponent> m_Map = new Dictionary<int, TComponent>();
        /// <summary>
        /// Starts true so that the first GetArrayObjID call builds the array, even for an empty
        /// map, where it returns a zero-length array.
        /// </summary>
        bool m_IsChanged = true;

        /// <summary>
        /// Returns the same array object between changes. A caller that reorders it in place, as
        /// LevelTableComponent.SortByRow does, changes the order every later caller sees, until the
        /// next Add or Remove rebuilds it in Dictionary enumeration order.
        /// </summary>
        public int[] GetArrayObjID()
        {
            if (m_IsChanged)
            {
                m_ArrayObjID = new int[m_Map.Count];
                int i = 0;
                foreach (var item in m_Map)
                {
                    m_ArrayObjID[i] = item.Key;
                    i++;
                }
                m_IsChanged = false;
            }
            return m_ArrayObjID;
        }

        public bool IsContain(int objID)
        {
            return m_Map.ContainsKey(objID);
        }

        public void Add(int objID, TComponent component)
        {
            // Dictionary.Add throws ArgumentException on a duplicate ID, so an ID holds at most
            // one component of each type.
            m_Map.Add(objID, component);
            m_IsChanged = true;
        }

        public TComponent Get(int objID)
        {
            // Throws KeyNotFoundException when the ID has no entry, so callers that can meet a
            // missing ID should check IsContain first.
            return m_Map[objID];
        }

        public void Remove(int objID)
        {
            // A missing ID is ignored and does not mark the cached array stale.
            if (IsContain(objID))
            {
                m_Map.Remove(objID);
                m_IsChanged = true;
            }
        }
    }

    public static class Components
    {
        /// <summary>
        /// Remove clears only the maps in this list, so a new map must also be added in the static
        /// constructor, or its entries outlive the object.
        /// </summary>
        static List<IComponentMap> s_ListMap = new List<IComponentMap>();

        #region Map
        public static readonly ComponentMap<IsDisableComponent> MapIsDisable = new ComponentMap<IsDisableComponent>();
        public static readonly ComponentMap<IsActiveComponent> MapIsActive = new ComponentMap<IsActiveComponent>();
        public static readonly ComponentMap<TransformComponent> MapTransform = new ComponentMap<TransformComponent>();
        public static readonly ComponentMap<UITextComponent> MapText = new ComponentMap<UITextComponent>();
        public static readonly ComponentMap<BallComponent> MapBall = new ComponentMap<BallComponent>();
        public static readonly ComponentMap<HitPointComponent> MapHitPoint = new ComponentMap<HitPointComponent>();
        public static readonly ComponentMap<ObstacleComponent> MapObstacle = new ComponentMap<ObstacleComponent>();
        public static readonly ComponentMap<PreviewBallComponent> MapPreviewBall = new ComponentMap<PreviewBallComponent>();
        public static readonly ComponentMap<ObstacleGroupComponent> MapObstacleGroup = new ComponentMap<ObstacleGroupComponent>();
        public static readonly ComponentMap<ShadowComponent> MapShadow = new ComponentMap<ShadowComponent>();
        public static readonly ComponentMap<LaserComponent> MapLaser = new ComponentMap<LaserComponent>();
        public static readonly ComponentMap<ExploseComponent> MapExplose = new ComponentMap<ExploseComponent>();
        public static readonly ComponentMap<RotateComponent> MapRotate = new ComponentMap<RotateComponent>();
        public static readonly ComponentMap<AddBallComponent> MapAddBall = new ComponentMap<AddBallComponent>();
        public static readonly ComponentMap<ChangeDirectionComponent> MapChangeDirection = new ComponentMap<ChangeDirectionComponent>();
        public static readonly ComponentMap<StaticObsComponent> MapStaticObs = new ComponentMap<StaticObsComponent>();
        public static readonly ComponentMap<HoleComponent> MapHole = new ComponentMap<HoleComponent>();
        public static readonly ComponentMap<SoundComponent> MapSound = new ComponentMap<SoundComponent>();
        public static readonly ComponentMap<TweenComponent> MapTween = new ComponentMap<TweenComponent>();
        #endregion

        /// <summary>
        /// Shared occupancy grid that the obstacle fall calculation reads and updates.
        /// </summary>
        public static LevelTableComponent LevelTable;
        public static Mode GameMode = Mode.Level;

        static Components()
        {
            s_ListMap.Add(MapIsDisable);
            s_ListMap.Add(MapIsActive);
            s_ListMap.Add(MapTransform);
            s_ListMap.Add(MapText);
            s_ListMap.Add(MapBall);
            s_ListMap.Add(MapHitPoint);
            s_ListMap.Add(MapObstacle);
            s_ListMap.Add(MapPreviewBall);
            s_ListMap.Add(MapObstacleGroup);
            s_ListMap.Add(MapShadow);
            s_ListMap.Add(MapLaser);
            s_ListMap.Add(MapExplose);
            s_ListMap.Add(MapRotate);

            s_ListMap.Add(MapAddBall);
            s_ListMap.Add(MapChangeDirection);
            s_ListMap.Add(MapStaticObs);
            s_ListMap.Add(MapHole);

            s_ListMap.Add(MapSound);
            s_ListMap.Add(MapTween);
        }

        /// <summary>
        /// Removes the ID from each registered map; maps that lack it are left untouched.
        /// </summary>
        public static void Remove(int objID)
        {
            for (int i = 0; i < s_ListMap.Count; i++)
            {
                s_ListMap[i].Remove(objID);
            }
        }
    }
}
