/*
 * Lays out obstacle prefabs on a row and column grid inside a BoxCollider2D play area and keeps
 * that layout in sync with either a level asset or a pattern asset while editing. SpawnLevel or
 * SpawnPattern works out the cell size from the play area and grid settings. It then instantiates
 * one prefab per obstacle record and maps each instance ID to its record in m_DictData. The
 * editing calls change records through that map or append new ones, then write back through
 * SaveDictToData and mark the asset dirty. Edits go to m_LevelData when it is set and otherwise to
 * m_Pattern, shifted by the pattern's row and column window.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace DORLAVIA
{
	/// <summary>
	/// Start, OnEnable and Update also run in edit mode, so the clearing check and play area
	/// rescaling happen while a level is laid out in the scene.
	/// </summary>
	[ExecuteInEditMode]
	public class LevelEditorController : MonoBehaviour
	{
		[SerializeField] Camera m_Camera;
		[SerializeField] Transform m_ParentObj;
		[SerializeField] Transform m_ParentHP;
		[SerializeField] GameObject m_HitPointPrefab;
		/// <summary>
		/// The grid is measured in cells: m_Space is the gap between neighbouring cells and
		/// m_SpaceAtBorder the margin at each edge, both as fractions of one cell.
		/// </summary>
		[SerializeField] int m_TotalRow, m_TotalColumn;
		[SerializeField] float m_Space;
		[SerializeField] float m_SpaceAtBorder;
		[SerializeField] BoxCollider2D m_PlayArea;
		[SerializeField] bool m_IsScaleFitScreenWidth;
		[SerializeField] AnchorByPlayArea[] m_AnchorsPlayArea;
		[SerializeField] LevelController m_LevelController;
		[SerializeField] GameObject[] m_CanvasObjects;  
		[SerializeField] bool m_IsAutoHideDemoCanvas;
		LevelData m_LevelData;
		/// <summary>
		/// Holds the last level Update saw; SpawnLevel sets both fields together so a fresh spawn
		/// is not cleared on the next frame.
		/// </summary>
		LevelData m_OldLevelData;
		Vector2 m_GridSize;
		/// <summary>
		/// Keys are instance IDs of spawned obstacle objects. In level mode the values are the
		/// level's own ObstacleData objects, so changing one changes the asset record; in pattern
		/// mode they are clones with absolute row and column.
		/// </summary>
		Dictionary<int, ObstacleData> m_DictData = new Dictionary<int, ObstacleData>();
		Dictionary<int, ObstacleTypeData> m_ObstacleTypes = new Dictionary<int, ObstacleTypeData>();
		/// <summary>
		/// Holds obstacle objects and their hit point labels alike, so ClearOldObstacles removes
		/// both.
		/// </summary>
		List<GameObject> m_CurrentObstacles = new List<GameObject>();
		/// <summary>
		/// Gates NewOne, NewRow, NewCol and NewArea until a level or pattern has been spawned.
		/// </summary>
		bool m_IsSpawn;

		PatternTypeData m_Pattern;
		/// <summary>
		/// Inclusive row range of the pattern window on the board; x is the first row and y the
		/// last. Pattern records are stored relative to x.
		/// </summary>
		Vector2Int m_PatternRows;
		Vector2Int m_PatternCols;

		void Start()
		{
			if (m_IsAutoHideDemoCanvas)
				SetActiveCanvas (false);
			else
				SetActiveCanvas (true);
		}

		void OnEnable()
		{
			if (m_IsScaleFitScreenWidth)
			{
				ScalePlayAreaFitScreenWidth ();
			}
		}

		void Update()
		{
			// Compares asset references, so replacing m_LevelData by any path other than
			// SpawnLevel clears the board on the next frame.
			if (m_OldLevelData!=m_LevelData)
			{
				m_OldLevelData = m_LevelData;
				ClearOldObstacles ();
			}

			// In the editor the play area is refitted every frame, so it follows changes to the
			// Game view's aspect ratio.
			if (Application.isEditor && m_IsScaleFitScreenWidth)
			{
				ScalePlayAreaFitScreenWidth ();
			}
		}

		public void ReloadData()
		{
			// Rebuilds the type lookup from the Resources folder; when two assets share an Id, the
			// later one loaded wins.
			ObstacleTypeData[] datas = Resources.LoadAll<ObstacleTypeData>("ObstacleType-2/ObsType1");
			Debug.Log (datas.Length);
			m_ObstacleTypes.Clear ();
			for (int i = 0; i < datas.Length; i++)
			{
				m_ObstacleTypes[datas[i].Id] = datas[i];
			}
		}

		/// <summary>
		/// Returns the new level after SpawnLevel has made it current. If the current level is
		/// still empty, it is returned unchanged and no asset is made, but spawning is enabled
		/// either way.
		/// </summary>
		public LevelData NewEmptyLevel(string levelName)
		{
			Debug.Log ("a");
			// A new level asset is made unless the loaded one is still empty.
			if (m_LevelData==null || m_LevelData.ObsData.Length>0)
			{
				LevelData levelData = ScriptableObject.CreateInstance<LevelData> ();
				// An empty array rather than null lets Length checks and list copies elsewhere
				// work on the new level.
				levelData.ObsData = new ObstacleData[0];
				UnityEditor.AssetDatabase.CreateAsset (levelData, "Assets/Resources/Level-2/" + levelName + ".asset");
				SpawnLevel (levelData);
			}
			m_IsSpawn = true;
			return m_LevelData;
		}

		public void UnspawnLevel()
		{
			ClearOldObstacles ();
			m_IsSpawn = false;
		}

		/// <summary>
		/// Cuts the level into bands of three rows, each split into three column windows, and saves
		/// one band window per pattern. With minRow 0, pattern 0 takes rows 0 to 2 and columns -6
		/// to -3, pattern 1 takes columns -2 to 2, pattern 2 takes columns 3 to 6, and pattern 3
		/// starts the next band at rows 3 to 5.
		/// </summary>
		public void SaveAllToPattern(PatternTypeData[] patterns, int minRow)
		{
			if (m_LevelData==null || patterns==null)
				return;

			Vector2Int rows = new Vector2Int (0, 0);
			Vector2Int cols = new Vector2Int (0, 0);

			rows.x = minRow;
			rows.y = minRow + 2;

			for (int i = 0; i < patterns.Length; i++)
			{
				if (i%3==0)
				{
					cols.x = -6;
					cols.y = -3;
				}
				else if (i%3==1)
				{
					cols.x = -2;
					cols.y = 2;
				}
				else
				{
					cols.x = 3;
					cols.y = 6;
				}

				SaveToPattern (patterns[i], rows, cols);

				if (i%3==2)
				{
					rows.x = rows.y + 1;
					rows.y = rows.x + 2;
				}
			}
		}

		/// <summary>
		/// Copies every level record inside the inclusive window, cloned so the pattern shares
		/// nothing with the level, and moves it to the window's origin. With rows (3,5) and cols
		/// (-2,2), a record at row 4, column -2 becomes (1,0), and the pattern gets width 5 and
		/// height 3.
		/// </summary>
		public void SaveToPattern(PatternTypeData patternData, Vector2Int rows, Vector2Int cols)
		{
			// The window is kept as the current pattern context even though m_LevelData stays set,
			// so later edits still go to the level.
			m_Pattern = patternData;
			m_PatternRows = rows;
			m_PatternCols = cols;
			if (m_LevelData!=null && m_Pattern!=null)
			{
				List<ObstacleData> datas = new List<ObstacleData>();
				for (int i = 0; i < m_LevelData.ObsData.Length; i++)
				{
					ObstacleData obs = m_LevelData.ObsData[i];
					if (obs.Row>=rows.x && obs.Row<=rows.y && obs.Col>=cols.x && obs.Col<=cols.y)
					{
						datas.Add (obs.Clone());
					}
				}
				m_Pattern.ObsData = datas.ToArray ();
				for (int i = 0; i < m_Pattern.ObsData.Length; i++)
				{
					m_Pattern.ObsData [i].Row -= m_PatternRows.x;
					m_Pattern.ObsData [i].Col -= m_PatternCols.x;
				}

				m_Pattern.Width = m_PatternCols.y-m_PatternCols.x+1;
				m_Pattern.Height = m_PatternRows.y-m_PatternRows.x+1;

				SetObjectDirty (m_Pattern);
				Debug.Log ("width: "+m_Pattern.Width);
			}
			else
				Debug.Log ("something null");
		}

		public void SpawnPattern(PatternTypeData patternData, Vector2Int rows, Vector2Int cols)
		{
			ClearOldObstacles ();
			// Edits now go to the pattern, not to a level spawned before.
			m_LevelData = null;
			m_OldLevelData = m_LevelData;
			SetSceneDirty();
			SaveScene();
			if (m_ObstacleTypes.Count==0)
			{
				ReloadData ();
			}

			m_Pattern = patternData;
			m_PatternRows = rows;
			m_PatternCols = cols;

			float width = m_PlayArea.size.x;
			float height = m_PlayArea.size.y;

			// With 13 rows, m_Space 0.1 and m_SpaceAtBorder 0.5, this gives 13 + 12 × 0.1 + 1 =
			// 15.2 cell units; a play area 7.6 high then gets cells 0.5 high.
			float totalRowWithSpace = m_TotalRow + (m_TotalRow - 1) * m_Space + m_SpaceAtBorder * 2;
			float totalColWithSpace = m_TotalColumn + (m_TotalColumn - 1) * m_Space + m_SpaceAtBorder * 2;

			m_GridSize = new Vector2(width / totalColWithSpace, height / totalRowWithSpace);

			ObstacleData[] datas = patternData.ObsData;
			for (int i = 0; i < datas.Length; i++)
			{
				// The board copy keeps absolute row and column, as NewObstacle's does.
				ObstacleData data = datas[i].Clone();
				data.Row += rows.x;
				data.Col += cols.x;
				// Records of an unknown type are logged and not spawned, so they never enter
				// m_DictData.
				ObstacleTypeData typeData = GetObstacleTypeData(data.TypeID);
				if (typeData!=null)
				{
					SpawnObstacle(data, data.Row, data.Col, typeData, i);
				}
			}
			m_IsSpawn = true;
		}

		public void SpawnLevel(LevelData levelData)
		{
			m_LevelData = levelData;
			m_OldLevelData = m_LevelData;
			// The level controller is handed the level before the null checks, so passing null
			// also clears it there.
			m_LevelController.CurrentLevel = levelData;
			SetSceneDirty();
			SaveScene();
			if (m_LevelData==null)
			{
				Debug.LogError ("No Level Data");
				return;
			}
			if (m_ParentObj==null)
			{
				Debug.LogError ("No Parent object");
				return;
			}

			if (m_ObstacleTypes.Count==0)
			{
				ReloadData ();
			}

			ClearOldObstacles ();

			float width = m_PlayArea.size.x;
			float height = m_PlayArea.size.y;

			float totalRowWithSpace = m_TotalRow + (m_TotalRow - 1) * m_Space + m_SpaceAtBorder * 2;
			float totalColWithSpace = m_TotalColumn + (m_TotalColumn - 1) * m_Space + m_SpaceAtBorder * 2;

			m_GridSize = new Vector2(width / totalColWithSpace, height / totalRowWithSpace);

			ObstacleData[] datas = m_LevelData.ObsData;
			for (int i = 0; i < datas.Length; i++)
			{
				// The record itself, not a clone, goes into the map, so later row, column or hit
				// point edits write straight into the asset's objects.
				ObstacleData data = datas[i];
				ObstacleTypeData typeData = GetObstacleTypeData(data.TypeID);
				if (typeData!=null)
				{
					SpawnObstacle(data, typeData, i);
				}
			}
			m_IsSpawn = true;
		}

		/// <summary>
		/// Exchange sort, quadratic in the record count, ordering by row and then by column; the
		/// level is respawned so the spawn indices follow the new order.
		/// </summary>
		public void SortLevelByRow(LevelData levelData)
		{
			List<ObstacleData> datas = new List<ObstacleData> (levelData.ObsData);
			for (int i = 0; i < datas.Count; i++)
			{
				for (int j = i + 1; j < datas.Count; j++)
				{
					if (datas[i].Row>datas[j].Row)
					{
						ObstacleData temp = datas[i];
						datas[i] = datas[j];
						datas[j] = temp;
					}
					else if (datas[i].Row==datas[j].Row && datas[i].Col>datas[j].Col)
					{
						ObstacleData temp = datas[i];
						datas[i] = datas[j];
						datas[j] = temp;
					}
				}
			}

			levelData.ObsData = datas.ToArray ();
			SetObjectDirty (levelData);
			// UnspawnLevel turns spawning off, and SpawnLevel turns it back on after rebuilding.
			UnspawnLevel ();
			SpawnLevel (levelData);
		}

		public void SortLevelByCol(LevelData levelData)
		{
			List<ObstacleData> datas = new List<ObstacleData> (levelData.ObsData);
			for (int i = 0; i < datas.Count; i++)
			{
				for (int j = i + 1; j < datas.Count; j++)
				{
					if (datas[i].Col>datas[j].Col)
					{
						ObstacleData temp = datas[i];
						datas[i] = datas[j];
						datas[j] = temp;
					}
					else if (datas[i].Col==datas[j].Col && datas[i].Row>datas[j].Row)
					{
						ObstacleData temp = datas[i];
						datas[i] = datas[j];
						datas[j] = temp;
					}
				}
			}

			levelData.ObsData = datas.ToArray ();
			SetObjectDirty (levelData);
			UnspawnLevel ();
			SpawnLevel (levelData);
		}

		/// <summary>
		/// Moves every record one row up with no bounds check; the records are shared with the
		/// asset, so they change in place before the array is reassigned.
		/// </summary>
		public void AllRowUp(LevelData levelData)
		{
			List<ObstacleData> datas = new List<ObstacleData> (levelData.ObsData);
			for (int i = 0; i < datas.Count; i++)
			{
				datas[i].Row += 1;
			}

			levelData.ObsData = datas.ToArray ();
			SetObjectDirty (levelData);
			UnspawnLevel ();
			SpawnLevel (levelData);
		}

		public void AllRowDown(LevelData levelData)
		{
			List<ObstacleData> datas = new List<ObstacleData> (levelData.ObsData);
			for (int i = 0; i < datas.Count; i++)
			{
				datas[i].Row -= 1;
			}

			levelData.ObsData = datas.ToArray ();
			SetObjectDirty (levelData);
			UnspawnLevel ();
			SpawnLevel (levelData);
		}

		/// <summary>
		/// With isSetDirty false it only renames and repositions the object, as SpawnObstacle does;
		/// with true it also stores the new cell and writes back. The object must have been spawned
		/// by this controller, or the map lookup throws.
		/// </summary>
		public void UpdateObstacle(GameObject obj, GameObject hpObj, int row, int col, bool isSetDirty)
		{
			if (isSetDirty)
				UndoRecord("UpdateObstacle", obj, hpObj, m_LevelData, this);

			int instanceID = obj.GetInstanceID ();
			ObstacleData data = m_DictData[instanceID];
			ObstacleTypeData typeData = GetObstacleTypeData (data.TypeID);

			if (isSetDirty)
			{
				data.Row = row;
				data.Col = col;
				SaveDictToData ();
			}

			// The reference point is the bottom edge of the play area plus half a cell, so row 0
			// is centred in the bottom cell. x stays at the area's centre, so column 0 is the
			// middle column and negative columns lie to the left.
			Vector3 center = m_PlayArea.transform.position + (Vector3)m_PlayArea.offset;
			center.y -= m_PlayArea.size.y * 0.5f;
			center.y += m_GridSize.y * 0.5f;

			obj.name = typeData.name + " (" + row + ", " + col + ")";
			obj.transform.SetParent (m_ParentObj);
			obj.transform.localPosition = GetObstaclePosition (row, col, typeData.Width, typeData.Height, m_Space, m_GridSize, center);
			if (hpObj!=null)
			{
				RectTransform hpRT = hpObj.GetComponent<RectTransform> ();
				// The label is placed over the obstacle's first child, converted from world to
				// canvas space.
				Transform child = obj.transform.GetChild (0);
				hpRT.SetParent (m_ParentHP);
				SetRectTransformPosition (hpRT, child.position, m_Camera);
			}
		}

		public void UpdateObstacle(GameObject obj, GameObject hpObj, int hitPoint, bool isSetDirty)
		{
			if (isSetDirty)
				UndoRecord ("UpdateObstacle", obj, hpObj, m_LevelData, this);

			int instanceID = obj.GetInstanceID ();
			ObstacleData data = m_DictData[instanceID];
			data.HitPoint = hitPoint;

			if (isSetDirty)
			{
				SaveDictToData ();
			}

			if (hpObj!=null)
			{
				Text text = hpObj.GetComponent<Text> ();
				text.text = hitPoint.ToString();
			}
		}

		public void DeleteObstacle(GameObject obj, GameObject hpObj)
		{
			// The record is removed and written back before the objects are destroyed;
			// DestroyImmediate is used because this runs outside play mode.
			UndoRecord ("DeleteObstacle", m_LevelData, this);
			m_DictData.Remove (obj.GetInstanceID ());
			SaveDictToData ();
			DestroyImmediate (obj);
			DestroyImmediate (hpObj);
		}

		public void DeleteObstacles(GameObject[] objs)
		{
			UndoRecord ("DeleteObstacle", m_LevelData, this);
			for (int i = 0; i < objs.Length; i++)
			{
				GameObject obj = objs [i];
				m_DictData.Remove (obj.GetInstanceID ());
				// Every object must carry the ObstacleBehaviour added in SpawnObstacle, whose
				// label is destroyed with it; one write-back follows the whole batch.
				ObstacleBehaviour behaviour = obj.GetComponent<ObstacleBehaviour> ();
				DestroyImmediate (behaviour.HitPointObj);
				DestroyImmediate (obj);
			}
			SaveDictToData ();
		}

		public void NewOne(int typeID, int hp, int row, int col)
		{
			if (!m_IsSpawn)
				return;

			UndoRecord ("NewOne", m_LevelData, this);
			NewObstacle (typeID, hp, row, col);
		}

		public void NewRow(int typeID, int hp, int row, int minCol, int maxCol)
		{
			if (!m_IsSpawn)
				return;

			UndoRecord ("NewRow", m_LevelData, this);
			int col = minCol;

			// The range is inclusive; if minCol is greater than maxCol, nothing is added.
			while (col <= maxCol)
			{
				NewObstacle (typeID, hp, row, col);
				col++;
			}
		}

		public void NewCol(int typeID, int hp, int col, int minRow, int maxRow)
		{
			if (!m_IsSpawn)
				return;

			UndoRecord ("NewCol", m_LevelData, this);
			int row = minRow;

			while (row <= maxRow)
			{
				NewObstacle (typeID, hp, row, col);
				row++;
			}
		}

		public void NewArea(int typeID, int hp, int minRow, int maxRow, int minCol, int maxCol)
		{
			if (!m_IsSpawn)
				return;

			UndoRecord ("NewArea", m_LevelData, this);
			int row = minRow;

			// Fills the rectangle row by row, left to right within each row, one record per cell.
			while (row <= maxRow)
			{
				int col = minCol;
				while (col <= maxCol)
				{
					NewObstacle (typeID, hp, row, col);
					col++;
				}
				row++;
			}
		}

		void SetActiveCanvas(bool isActive)
		{
			for (int i = 0; i < m_CanvasObjects.Length; i++)
			{
				GameObject obj = m_CanvasObjects [i];
				if (obj!=null && obj.activeSelf!=isActive)
					obj.SetActive (isActive);
			}
		}
			
		void ScalePlayAreaFitScreenWidth()
		{
			// An orthographic camera sees 2 × orthographicSize × aspect in width. With size 5 and
			// aspect 0.5625 that is 5.625, so a 10 × 15 play area becomes 5.625 × 8.4375, keeping
			// its ratio.
			float width = m_Camera.orthographicSize * m_Camera.aspect * 2;
			Vector2 size = m_PlayArea.size;
			float ratio = size.y / size.x;  
			size.x = width; 
			size.y = width * ratio;
			m_PlayArea.size = size;

			// Anchors are refreshed after the resize so they follow the new play area bounds.
			for (int i = 0; i < m_AnchorsPlayArea.Length; i++)
			{
				m_AnchorsPlayArea [i].UpdatePlayArea ();
			}
		}

		void NewObstacle(int typeID, int hp, int row, int col)
		{
			ObstacleTypeData typeData = GetObstacleTypeData (typeID);
			// Columns are fixed to -6 through 6 whatever the grid settings; the check runs before
			// the type lookup result is used.
			if (col<-6 || col>6)
			{
				Debug.Log ("Column outside board");
				return;
			}
			if (typeData!=null)
			{
				ObstacleData newData = new ObstacleData ();
				newData.TypeID = typeID;
				newData.Row = row;
				newData.Col = col;
				newData.HitPoint = hp;

				if (m_LevelData!=null)
				{
					List<ObstacleData> datas = new List<ObstacleData> (m_LevelData.ObsData);
					datas.Add (newData);
					// The new record's position in ObsData is the index handed to SpawnObstacle.
					int index = datas.Count - 1;
					m_LevelData.ObsData = datas.ToArray ();
					SetObjectDirty (m_LevelData);
					SpawnObstacle(newData, typeData, index);
				}
				else if (m_Pattern!=null)
				{
					// The pattern stores a copy relative to the window, while the board object
					// keeps the absolute record in the map, matching SpawnPattern.
					ObstacleData newPatternData = newData.Clone();
					newPatternData.Row -= m_PatternRows.x;
					newPatternData.Col -= m_PatternCols.x;
					List<ObstacleData> datas = new List<ObstacleData> (m_Pattern.ObsData);
					datas.Add (newPatternData);
					int index = datas.Count - 1;
					SpawnObstacle(newData, typeData, index);
					m_Pattern.ObsData = datas.ToArray ();

					m_Pattern.Width = m_PatternCols.y-m_PatternCols.x+1;
					m_Pattern.Height = m_PatternRows.y-m_PatternRows.x+1;

					SetObjectDirty (m_Pattern);
				}
			}
		}

		void UndoRecord(string title, Object obj)
		{
		}

		void UndoRecord(string title, params Object[] objs)
		{
		}

		void DestroyWithUndoRecord(Object obj)
		{
		}

		void SaveDictToData()
		{
			// The dictionary is the source of truth while editing; any obstacle spawned but not in
			// it is dropped from the saved data. Obstacles of a type with no loaded asset were
			// never spawned and are kept as they are.
			List<ObstacleData> listData = new List<ObstacleData>(m_DictData.Values);
			// The rebuilt array follows the map's enumeration order, which is not guaranteed to
			// keep the previous order of ObsData.
			if (m_LevelData!=null)
			{
				listData.AddRange (m_LevelData.ObsData.Where (obs => !m_ObstacleTypes.ContainsKey (obs.TypeID)));
				m_LevelData.ObsData = listData.ToArray ();
				SetObjectDirty (m_LevelData);
			}
			else if (m_Pattern!=null)
			{
				ObstacleData[] unspawned = m_Pattern.ObsData.Where (obs => !m_ObstacleTypes.ContainsKey (obs.TypeID)).ToArray ();
				// Map values hold absolute coordinates, so each copy is shifted back by the window
				// origin; for example, row 7 with rows.x 6 is stored as row 1.
				m_Pattern.ObsData = new ObstacleData[listData.ToArray().Length];
				for (int i = 0; i < m_Pattern.ObsData.Length; i++)
				{
					m_Pattern.ObsData [i] = listData [i].Clone();
					m_Pattern.ObsData [i].Row -= m_PatternRows.x;
					m_Pattern.ObsData [i].Col -= m_PatternCols.x;
				}
				m_Pattern.ObsData = m_Pattern.ObsData.Concat (unspawned).ToArray ();

				m_Pattern.Width = m_PatternCols.y-m_PatternCols.x+1;
				m_Pattern.Height = m_PatternRows.y-m_PatternRows.x+1;

				SetObjectDirty (m_Pattern);
			}
		}

		void SpawnObstacle(ObstacleData data, int row, int col, ObstacleTypeData typeData, int index)
		{
			GameObject obj = Instantiate (typeData.Prefab);
			SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer> ();
			Sprite sprite = spriteRenderer.sprite;
			// Simple sprites are scaled to cover the cells. Sliced or tiled sprites are set to
			// half scale, so the collider and sprite size are doubled to cover the same area.
			if (spriteRenderer.drawMode==SpriteDrawMode.Simple)
			{
				float angleZ = obj.transform.eulerAngles.z;
				obj.transform.localScale = TransformHelper.GetScaleSpriteFit (sprite, m_GridSize, typeData.Width, typeData.Height, m_Space, angleZ);
			}
			else
			{
				obj.transform.localScale = Vector3.one* 0.5f;
				BoxCollider2D boxCollider2D = obj.GetComponent<BoxCollider2D> ();
				Vector3 boxSize = TransformHelper.GetSizeGridsFit (m_GridSize, typeData.Width, typeData.Height, m_Space);
				boxCollider2D.size = (Vector2)boxSize*2f;
				spriteRenderer.size = (Vector2)boxSize*2;
				if (typeData.Shadow.IsContain)
				{
					// The shadow is taken to be the prefab's second child and is given the
					// undoubled cell size.
					SpriteRenderer shadowSpriteRenderer = obj.transform.GetChild (1).GetComponent<SpriteRenderer> ();
					shadowSpriteRenderer.size = boxSize;
				}
			}

			m_CurrentObstacles.Add (obj);
			m_DictData[obj.GetInstanceID ()] = data;
			GameObject hpObj = null;
			ObstacleBehaviour obsBehaviour = obj.AddComponent<ObstacleBehaviour> ();
			obsBehaviour.LevelEditor = this;
			obsBehaviour.Row = row;
			obsBehaviour.Column = col;
			obsBehaviour.HitPoint = data.HitPoint;
			// Only type IDs below 100 or from 200 to 299 get a hit point label.
			if (typeData.Id < 100 ||  typeData. Id>=200 && typeData.Id<300)
			{
				hpObj = Instantiate (m_HitPointPrefab);
				m_CurrentObstacles.Add (hpObj);
				obsBehaviour.HitPointObj = hpObj;
			}
			// isSetDirty is false so spawning neither writes back to the asset nor records undo.
			UpdateObstacle (obj, hpObj, row, col, false);
			UpdateObstacle (obj, hpObj, data.HitPoint, false);
		}

		void SpawnObstacle(ObstacleData data, ObstacleTypeData typeData, int index)
		{
			// Uses the record's own row and column, which are absolute coordinates in both level
			// and pattern mode.
			SpawnObstacle (data, data.Row, data.Col, typeData, index);
		}

		void ClearOldObstacles()
		{
			// Also clears the map, so editing calls on objects from an earlier spawn no longer
			// find their records.
			for (int i = 0; i < m_CurrentObstacles.Count; i++)
			{
				DestroyImmediate (m_CurrentObstacles[i]);
			}
			m_CurrentObstacles.Clear ();
			m_DictData.Clear ();
		}

		void SetInspectorSelect(GameObject obj)
		{
		}

		void SetObjectDirty(ScriptableObject obj)
		{
			UnityEditor.EditorUtility.SetDirty(obj);
		}

		void SetSceneDirty()
		{
		}

		void SaveAssets()
		{
			UnityEditor.AssetDatabase.SaveAssets();
		}

		void SaveScene()
		{
		}

		ObstacleTypeData GetObstacleTypeData(int typeID)
		{
			// Logs and returns null for an unknown ID; every caller shown checks for null before
			// use.
			if (m_ObstacleTypes.ContainsKey (typeID))
				return m_ObstacleTypes [typeID];
			else
			{
				Debug.LogError ("No Obstacle has ID: " + typeID);
				return null;
			}
		}

		Vector3 GetObstaclePosition(int row, int col, int width, int height, float space, Vector2 gridSize, Vector2 offSet)
		{
			// An obstacle several cells wide also spans the gaps between them: width 2 with space
			// 0.1 covers 2.1 cells.
			float footprintWidth = width + (width - 1) * space;
			float footprintHeight = height + (height - 1) * space;

			float x = offSet.x + col * gridSize.x;
			// The anchor cell is the bottom-left one, so the centre moves right by half the extra
			// footprint. With cell 0.5, space 0.1 and width 1, column 2 sits 2 × 0.5 + 2 × 0.1 ×
			// 0.5 = 1.1 right of the reference point; width 2 adds 0.275 more.
			x += ((footprintWidth - 1) * gridSize.x) * 0.5f;
			if (col != 0)
				x += col * space * gridSize.x;

			float y = offSet.y + row * gridSize.y;
			y += ((footprintHeight - 1) * gridSize.y) * 0.5f;
			if (row != 0)
				y += row * space * gridSize.y;

			return new Vector3 (x, y, 0f);
		}

		/// <summary>
		/// Gets the size of the sprite to display by grids.
		/// </summary>
		/// <returns>The scale sprite fit.</returns>
		/// <param name="sprite">Sprite.</param>
		/// <param name="gridSize">Grid size (World distance).</param>
		/// <param name="width">Width to display (by Grids).</param>
		/// <param name="height">Height to display (by Grids).</param>
		/// <param name="space">Space between grids.</param>
		Vector3 GetScaleSpriteFit(Sprite sprite, Vector2 gridSize, int width, int height, float space)
		{
			float spriteWidth = width * gridSize.x + ((width - 1) * space) * gridSize.x;
			float spriteHeight = height * gridSize.y + ((height - 1) * space) * gridSize.y;

			float scaleX = (1.0f * spriteWidth) / sprite.bounds.size.x;
			float scaleY = (1.0f * spriteHeight) / sprite.bounds.size.y;

			return new Vector3 (scaleX, scaleY, 1f);
		}

		void SetRectTransformPosition(RectTransform rectT, Vector3 worldPos, Camera camera)
		{
			// The world point is projected with Camera.main, and the given camera is used only to
			// map that screen point into the parent rectangle.
			Vector2 screenPoint = Camera.main.WorldToScreenPoint (worldPos);
			Vector2 localPos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle (rectT.parent as RectTransform, screenPoint, camera, out localPos);
			rectT.anchoredPosition = localPos;
			// Scale is reset after SetParent, because reparenting keeps the world scale and can
			// change localScale.
			rectT.localScale = new Vector3 (1f, 1f, 1f);
		}
	}
}
