/*
 * Holds level-editing parameters in inspector fields and forwards most actions to the scene's
 * LevelEditorController. NewEmptyLevel builds a level from a JSON text map. Each cell code goes
 * through ConvertTypeID for type and hit-point multiplier, the flat index becomes a row and
 * FlipColObj gives the column, and hard blocks then come from a second JSON file. FlipMap and the
 * delete-row methods rewrite levelData.ObsData in place. ObstacleBehaviour runs in edit mode,
 * compares its public Row, Column and HitPoint against cached copies each frame, and reports
 * changes to the editor controller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Root;
//=================

namespace DORLAVIA{
public class               LevelEditorVariable
      : MonoBehaviour{
public TextAsset textMapHard;
public TextAsset textMapLevel;
public LevelData levelData;
public ObstacleTypeData type;
public int typeID;
public int hitPoint;
public int row;
public int col;
public int minRow;
public int maxRow;
public int minCol;
public int maxCol;
public int star2Score;
public int star3Score;
public int lineMax;
public PatternTypeData pattern;
public PatternTypeData[] patterns;
public Vector2Int patternRows;
public Vector2Int patternCols;
public string newLevelName = "Level Empty";

public                     void SpawnLevel (){
// Each forwarding method looks up the controller on every call. When no LevelEditorController is
// in the scene, c is null and the call throws.
LevelEditorController c = FindObjectOfType<LevelEditorController>();
c.SpawnLevel(levelData);}//fed

public                     void          UnspawnLevel(){
LevelEditorController c = FindObjectOfType<LevelEditorController>();
c.UnspawnLevel();}//fed

public                     void          SortLevelByRow(){
LevelEditorController c = FindObjectOfType<LevelEditorController>();
c.SortLevelByRow(levelData);}//fed

public                     void          SortLevelByCol(){
LevelEditorController c = FindObjectOfType<LevelEditorController>();
c.SortLevelByCol(levelData);}//fed

public                     void               AllRowUp(){
LevelEditorController c = FindObjectOfType<LevelEditorController>();
c.AllRowUp(levelData);}//fed

public                     void              AllRowDown(){
LevelEditorController c = FindObjectOfType<LevelEditorController>();
c.AllRowDown(levelData);}//fed

public                     void          NewEmptyLevel(){
LevelEditorController c = FindObjectOfType<LevelEditorController>();
levelData = c.NewEmptyLevel(newLevelName);
// Text rows beyond this limit are skipped. For example, lineMax 2 keeps rows 1 to 15.
int rowLimit = 13 + lineMax;
// With no text map assigned, the level stays as the empty one that the controller just created.
if (textMapLevel != null) {string json = textMapLevel.text;
var deserializer = new JsonDotNetModule();
TextMapLevel textLevel = deserializer.FromJson<TextMapLevel>(json);
// blockHpList is indexed in step with blockKindList, so it must be at least as long.
int kindCount = textLevel.blockKindList.Length;

// The text map is a flat list read 13 cells per row from the end, so index kindCount-1 lands in row 1.
for (int i = 0; i < kindCount;
     i++) {if(textLevel.blockKindList[i] == 0)
                 continue;
      int multiHp;
      int typeId = ConvertTypeID(textLevel.blockKindList[i], out multiHp);
      // For example, code 2 with a listed hp of 3 becomes type 0 with 6 hit points.
      int blockHp = multiHp * textLevel.blockHpList[i];
      // Worked example with kindCount = 130: i = 129 gives row 1, i = 117 gives row 2.
      int crow = (kindCount-i-1)/13+1;
      if(crow > rowLimit)
         continue;
      int ccol = FlipColObj(textLevel.blockKindList[i], kindCount, i);
      c.NewOne(typeId, blockHp, crow, ccol);
}//for
//load hardblock
int hardIndex = textLevel.hardBlockIndex;
// Only indices above 0 load hard blocks, and only then is textMapHard read, so it must be assigned
// in that case.
if (hardIndex > 0) {
var hardList = deserializer.FromJson<HardBlockList>(textMapHard.text);
// Each entry is read as [row, flat index, kind]. The row is used directly, while the column is
// derived with the main map's kindCount.
foreach (var itm in hardList.blockHardList[hardIndex]){ int hrow = itm[0];
                                            int hcol = FlipColObj(itm[2], kindCount, itm[1]);
                                            int dump = 1;
      // The hit-point multiplier is discarded here, and hard blocks are created with 0 hit points.
      int hardTypeId = ConvertTypeID(itm[2], out dump);
      c.NewOne(hardTypeId, 0, hrow, hcol);
}//foreach     
}//if hardBlockIndex
}//if
}//fed

/// <summary>
/// Maps a text-map cell code to an obstacle type id and reports a hit-point multiplier through
/// multiHp. For example, 9 gives type 6 with ×4. Any code not listed, such as 3, falls through to
/// type 0 with multiplier 1, the same result as code 1.
/// </summary>
int ConvertTypeID(int textTypeID, out int multiHp) {
 multiHp = 1;
 switch (textTypeID) {
  case 1:
   return 0;
  case 2:
   multiHp=2;
   return 0;
  case 4:
   return 11;
  case 5:
   return 10;
  case 6:
   return 12;
  case 7:
   return 13;
  case 8:
   multiHp = 8;
   return 5;
  case 9:
   multiHp=4;
   return 6;
  case 10:
   multiHp=6;
   return 7;
  case 11:
   multiHp=8;
   return 8;
  case 12:
   multiHp = 10;
   return 9;
  case 13:
   multiHp = 12;
   return 51;
  case 14:
   multiHp = 14;
   return 50;

  case 100:
   return 201;
  case 101:
   return 200;
  case 102:
   return 202;
  case 103:
   return 203;

  case 200:
   return 101;
  case 201:
   return 100;
  case 202:
   return 102;
  case 203:
   return 400;

  case 206:
   return 500;
  case 500:
   return 302;
  case 501:
   return 300;
  case 550:
   return 303;
  case 551:
   return 301;

  case 300:
   return 600;
 }
 return 0;
}

/// <summary>
/// Widths come from the kind code, with 8 and 9 both 2 wide, and wider blocks are shifted left by
/// width minus one so that their right edge stays at the mapped column.
/// </summary>
private int FlipColObj(int kind,int length,int index) {//fed
 int wid = 1;
 switch (kind) {
  case 8:
  case 9:
        wid = 2;
        break;
  case 10:
        wid = 3;
        break;
  case 11:
        wid = 4;
        break;
  case 12:
        wid = 5;
        break;
  case 13:
        wid = 6;
        break;
  case 14:
        wid = 7;
        break;
 }//swh

 // Example: length 130, index 129 gives 0, then 0 - 6 = -6 for a width-1 block; width 2 gives -7.
 int currCol = (length - index - 1)%13;
     // For width 1, remainders 0 to 12 map to columns -6 to 6, centring the 13-cell row on column
     // 0.
     currCol = currCol - 6-(wid-1);      
return currCol;}

public                     void                      NewOne(){
LevelEditorController c = FindObjectOfType<LevelEditorController>();
// typeID is refreshed from the type asset before each spawn, so a value typed into typeID by hand
// is overwritten.
typeID = type.Id;
c.NewOne(typeID, hitPoint, row, col);}//fed

public                     void       NewRow(){
LevelEditorController c = FindObjectOfType<LevelEditorController>();
typeID = type.Id;
c.NewRow(typeID, hitPoint, row, minCol, maxCol);}//fed

public                     void           NewCol(){
LevelEditorController c = FindObjectOfType<LevelEditorController>();
typeID = type.Id;
c.NewCol(typeID, hitPoint, col, minRow, maxRow);}//fed

public                     void   NewArea(){
LevelEditorController c = FindObjectOfType<LevelEditorController>();
typeID = type.Id;
c.NewArea(typeID, hitPoint, minRow, maxRow, minCol, maxCol);}//fed

public                     void          SaveScore(){
levelData.Star2Score = star2Score;
levelData.Star3Score = star3Score;}//fed

/// <summary>
/// Mirrors the map around column 0 by negating columns, so column 4 becomes -4. Type pairs 10/11
/// and 12/13 are swapped, while row and hit points stay unchanged.
/// </summary>
public                     void                FlipMap(){
if(levelData != null) {
 for (int i = 0; i < levelData.ObsData.Length; i++) {
int     currRow = levelData.ObsData[i].Row;
int     currCol = levelData.ObsData[i].Col;
int     currTypeID = levelData.ObsData[i].TypeID;
int          currHP = levelData.ObsData[i].HitPoint;
     currCol = -currCol;
int     newTypeID = currTypeID;
 if (currTypeID == 10) {
  newTypeID = 11;
 } else if (currTypeID == 11) {
  newTypeID = 10;
 } else if (currTypeID == 12) {
  newTypeID = 13;
 } else if (currTypeID == 13) {
  newTypeID = 12;
 }
     levelData.ObsData[i].Col = currCol;
     levelData.ObsData[i].TypeID = newTypeID;
 }//for
}//if
}//fed

/// <summary>
/// Drops every obstacle that sits on the largest row number, so several obstacles sharing that row
/// all go together.
/// </summary>
public                     void       DeleteHighestRow(){
LevelEditorController    c = FindObjectOfType<LevelEditorController>();
List<ObstacleData> listObs = new List<ObstacleData>();
if(levelData != null) {
int maxRow = 0;
 for (int i = 0; i < levelData.ObsData.Length; i++) {
      maxRow = Mathf.Max(levelData.ObsData[i].Row, maxRow);
 }//for
 for (int i = 0; i < levelData.ObsData.Length; i++) {
      if(levelData.ObsData[i].Row < maxRow)
         listObs.Add(levelData.ObsData[i]);
 }//for
 levelData.ObsData = null;
 levelData.ObsData = listObs.ToArray();
}//if
}//fed

/// <summary>
/// Drops every obstacle that sits on the smallest row number found.
/// </summary>
public                     void               DeleteLowestRow(){
LevelEditorController    c = FindObjectOfType<LevelEditorController>();
List<ObstacleData> listObs = new List<ObstacleData>();
if(levelData != null) {
int minRow = 100;
 for (int i = 0; i < levelData.ObsData.Length; i++) {
      minRow = Mathf.Min(levelData.ObsData[i].Row, minRow);
 }//for
 for (int i = 0; i < levelData.ObsData.Length; i++) {
      if(levelData.ObsData[i].Row > minRow)
         listObs.Add(levelData.ObsData[i]);
 }//for
 levelData.ObsData = null;
 levelData.ObsData = listObs.ToArray();
}//if
}//fed


public                     void            SaveToPattern(){
LevelEditorController c = FindObjectOfType<LevelEditorController>();
c.SaveToPattern(pattern, patternRows, patternCols);}//fed

public                     void         SaveAllToPatterns(){
LevelEditorController c = FindObjectOfType<LevelEditorController>();
// Only the starting row of patternRows is passed here.
c.SaveAllToPattern(patterns, patternRows.x);}//fed

public                     void               SpawnPattern(){
 if(pattern == null) 
    return;
 // Clears the current level reference and scene before the pattern is laid out.
 levelData = null;
 UnspawnLevel();
 // Places the pattern from row 6 and column -6. A height of 3 gives rows 6 to 8 and a width of 13
 // gives columns -6 to 6, and Max keeps the upper bound at or above the lower one.
 patternRows.x = 6;
 patternRows.y = Mathf.Max(patternRows.x, patternRows.x + pattern.Height - 1);
 patternCols.x = -6;
 patternCols.y = Mathf.Max(patternCols.x, patternCols.x + pattern.Width - 1);
 LevelEditorController c = FindObjectOfType<LevelEditorController>();
 c.SpawnPattern(pattern, patternRows, patternCols);
}//fed

/// <summary>
/// Target shape for the level JSON. ballCount is deserialized but not read here.
/// </summary>
public class                TextMapLevel{
public int ballCount;
public int hardBlockIndex;
public int[] blockKindList;
public int[] blockHpList;}//endc

public class                HardBlockList{
/// <summary>
/// Indexed as [hardBlockIndex][entry][field].
/// </summary>
public int[][][] blockHardList;}//endc
}}//endc

namespace DORLAVIA{
/// <summary>
/// Runs Update in the editor as well, so inspector edits to Row, Column or HitPoint reach the
/// controller without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class                             ObstacleBehaviour : MonoBehaviour{
public int                               HitPoint;
public int                               Row;
public int                               Column;
[HideInInspector]public GameObject       HitPointObj;
[HideInInspector]public LevelEditorController LevelEditor;

private int m_Row;
private int m_Col;
private int m_HP;

/// <summary>
/// Seeds the caches so that the first Update does not report a change.
/// </summary>
private void                      Start(){m_Row = Row;
m_Col = Column;
m_HP = HitPoint;}//fed

private void                      Update(){
 if (m_Row != Row) {
m_Row = Row;
OnRowColChange();
}//if

 // A row and a column change in the same frame trigger two OnRowColChange calls.
 if (m_Col != Column) {
m_Col = Column;
OnRowColChange();
}//if

 if (m_HP != HitPoint) {
m_HP = HitPoint;
OnHitPointChange();
}//if
}//fed

public                     void         Delete(){
if (LevelEditor == null)
    return;
}//fed

private                    void            OnRowColChange(){
if (LevelEditor == null)
    return;

// This overload passes row and column, while the hit-point one below passes a single value. Both
// are skipped when no editor controller is attached.
LevelEditor.UpdateObstacle(gameObject, HitPointObj, Row, Column, true);
}//fed

private                    void           OnHitPointChange(){
if (LevelEditor == null)
    return;

LevelEditor.UpdateObstacle(gameObject, HitPointObj, HitPoint, true);
}//fed
}}//endc
