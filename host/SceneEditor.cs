using DORLAVIA;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The level editor's scene (started with "editor"): the game's assets and world, the LevelEditorController with
    /// what it binds, and the LevelEditorVariable whose inspector buttons run the edits. As in the Unity editor's edit
    /// mode, only these two run; the LevelController it hands the spawned level to sits on an inactive object.
    /// </summary>
    internal sealed partial class SceneBuilder
    {
        public GameObject BuildEditor()
        {
            BuildCamera();

            BuildAssets();
            BuildWorld();
            m_Canvas = Ui("Canvas", (Transform)null, 1080f, 1920f);
            m_Canvas.transform.localScale = new Vector3(CanvasScale, CanvasScale, CanvasScale);

            GameObject levelObject = new GameObject("LevelController");
            levelObject.SetActive(false);
            GameObject editor = new GameObject("LevelEditorController");
            LevelEditorController controller = editor.AddComponent<LevelEditorController>();
            Set(controller, "m_Camera", m_Camera);
            Set(controller, "m_ParentObj", m_Obstacles);
            Set(controller, "m_ParentHP", Ui("HitPoints", m_Canvas, 1080f, 1920f).transform);
            Set(controller, "m_HitPointPrefab", Resources.Load<ObstacleTypeData>("ObstacleType-2/ObsType1/Brick").HitPoint.HpPrefab);
            Set(controller, "m_TotalRow", Rows);
            Set(controller, "m_TotalColumn", Columns);
            Set(controller, "m_Space", Space);
            Set(controller, "m_SpaceAtBorder", Border);
            Set(controller, "m_PlayArea", m_PlayArea);
            Set(controller, "m_AnchorsPlayArea", m_Anchors);
            Set(controller, "m_LevelController", levelObject.AddComponent<LevelController>());
            Set(controller, "m_CanvasObjects", new GameObject[0]);

            LevelEditorVariable variable = new GameObject("LevelEditorVariable").AddComponent<LevelEditorVariable>();
            variable.type = Resources.Load<ObstacleTypeData>("ObstacleType-2/ObsType1/Brick");
            variable.textMapHard = new TextAsset("{\"blockHardList\": []}");
            return editor;
        }
    }
}
