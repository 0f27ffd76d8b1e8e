/*
 * Drives the level editor scene with host commands ("set" writes a field of a named object,
 * "button" presses one of its inspector actions) and checks spawned hit points, saved files,
 * flipping and the text-map import. The tests that save first copy the game's JSON resources into
 * the test's own folder and point Resources.Root there, then restore the root in a finally block.
 * Level and Obs build in-memory levels, and Cells renders obstacles as "type@row,col:hp" so that a
 * whole board is compared as one string.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using DORLAVIA;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The level editor, run through the host's editor scene with its inspector buttons.</summary>
    public class LevelEditorTests : GameTest
    {
        private GameHost Editor()
        {
            // editor: true opens the editor scene; one frame lets its objects start before they
            // are looked up by name.
            GameHost host = GameHost.Create(DataPath, editor: true);
            host.Frames(1);
            return host;
        }

        /// <summary>
        /// Looked up on each use, because every host builds new scene objects.
        /// </summary>
        private static LevelEditorVariable Variable => GameHost.Find("LevelEditorVariable").GetComponent<LevelEditorVariable>();

        private static LevelData Level(params ObstacleData[] obstacles)
        {
            LevelData level = ScriptableObject.CreateInstance<LevelData>();
            level.ObsData = obstacles;
            return level;
        }

        private static ObstacleData Obs(int type, int row, int col, int hp) => new ObstacleData { TypeID = type, Row = row, Col = col, HitPoint = hp };

        /// <summary>
        /// Captured once at class load, so each finally block can put back the game's own root even
        /// after OwnResources has moved it.
        /// </summary>
        private static readonly string s_GameResources = Resources.Root;

        /// <summary>The game's Resources copied into this test's folder and read from there, so the editor saves into the copy.</summary>
        private string OwnResources()
        {
            string root = Path.Combine(DataPath, "Resources");
            // Only .json files, from all subfolders; relative paths are kept, so "Level-2/Level
            // 1.json" sits at the same place under the copy.
            foreach (string file in Directory.GetFiles(s_GameResources, "*.json", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(root, Path.GetRelativePath(s_GameResources, file));
                // File.Copy does not create folders, so the target folder is made first; DataPath
                // is unique per test, so a copy never meets an existing file.
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Resources.Root = root;
            return root;
        }

        /// <summary>
        /// IncludeFields is needed because System.Text.Json ignores public fields unless asked, and
        /// the saved values are read back as fields.
        /// </summary>
        private static LevelData Saved(string root, string level) =>
            JsonSerializer.Deserialize<LevelData>(File.ReadAllText(Path.Combine(root, "Level-2", level + ".json")), new JsonSerializerOptions { IncludeFields = true });

        private static string Cells(LevelData level) => Cells(level.ObsData);

        /// <summary>
        /// Obs(0, 9, -2, 1) renders as "0@9,-2:1"; cells are joined with single spaces in array
        /// order.
        /// </summary>
        private static string Cells(ObstacleData[] obstacles) => string.Join(" ", obstacles.Select(o => o.TypeID + "@" + o.Row + "," + o.Col + ":" + o.HitPoint));

        [Fact]
        public void The_editor_spawns_a_level_edits_it_and_saves_it_to_its_file()
        {
            string root = OwnResources();
            // The try/finally makes a failed assertion still restore Resources.Root for later
            // tests.
            try
            {
                GameHost host = Editor();
                foreach (string line in new[]
                {
                    "set LevelEditorVariable levelData Level-2/Level 1", "button LevelEditorVariable SpawnLevel",
                    "set LevelEditorVariable row 5", "set LevelEditorVariable minCol -2", "set LevelEditorVariable maxCol 2",
                    "set LevelEditorVariable hitPoint 7", "button LevelEditorVariable NewRow", "button LevelEditorVariable AllRowUp",
                    "set LevelEditorVariable star2Score 70", "set LevelEditorVariable star3Score 170", "button LevelEditorVariable SaveScore",
                })
                {
                    host.Execute(line);
                }
                host.Frames(1);
                // The 8 obstacles of level 1 and the new row of 5 show their hit points.
                Assert.Equal(5, GameHost.Texts().Split('\n').Count(l => l.EndsWith(": 7")));
                // 13 hit point labels: the 8 obstacles of level 1 plus the 5 cells of the new row
                // (columns -2 to 2).
                Assert.Equal(13, GameHost.Texts().Split('\n').Count(l => l.StartsWith("Canvas/HitPoints/")));
                // The file still holds the old score 60 here: SaveScore alone does not write it,
                // SaveAssets below does.
                Assert.Contains("\"Star2Score\": 60", File.ReadAllText(Path.Combine(root, "Level-2", "Level 1.json")));

                host.Execute("button LevelEditorController SaveAssets");
                LevelData saved = Saved(root, "Level 1");
                Assert.Equal(70, saved.Star2Score);
                Assert.Equal(170, saved.Star3Score);
                // AllRowUp moved every cell up one row: level 1's rows 8 and 13 became 9 and 14,
                // and the new row 5 became row 6, each of its 5 cells with 7 hit points.
                Assert.Equal("0@9,-2:1 0@9,-1:2 0@9,0:3 0@9,1:2 0@9,2:1 0@14,-4:1 0@14,0:1 0@14,4:1 0@6,-2:7 0@6,-1:7 0@6,0:7 0@6,1:7 0@6,2:7", Cells(saved));
            }
            finally
            {
                // Restored here so the next test reads the game's own resources again.
                Resources.Root = s_GameResources;
            }
        }

        [Fact]
        public void A_new_level_takes_the_text_map_is_saved_as_a_file_of_its_own_and_gets_a_locked_cell_in_the_level_list()
        {
            string root = OwnResources();
            try
            {
                GameHost host = Editor();
                host.Execute("set LevelEditorVariable levelData Level-2/Level 1");
                host.Execute("button LevelEditorVariable SpawnLevel");
                // 130 cells are 10 rows of 13; index 129 is the last cell, which the import places
                // at row 1, column -6, so kind 1 with 3 hit points should save as "0@1,-6:3".
                int[] kinds = new int[130], hps = new int[130];
                kinds[129] = 1;
                hps[129] = 3;
                // Assigned directly as a TextAsset, since a "set" command carries only a line of
                // text.
                Variable.textMapLevel = new TextAsset(JsonSerializer.Serialize(new { ballCount = 20, hardBlockIndex = 0, blockKindList = kinds, blockHpList = hps }));
                host.Execute("set LevelEditorVariable newLevelName Level 21");
                host.Execute("button LevelEditorVariable NewEmptyLevel");
                host.Execute("button LevelEditorController SaveAssets");
                // Level 1 keeps its 8 obstacles, so building the new level did not overwrite the
                // one spawned before.
                Assert.Equal(8, Resources.Load<LevelData>("Level-2/Level 1").ObsData.Length);
                Assert.Equal("0@1,-6:3", Cells(Saved(root, "Level 21")));

                // Marks the hand hint as done so the next start opens the level menu instead of
                // going straight into level 1.
                Pref("Normal_TutorialHandKey", "1");
                // Root still points at the copy, so the started game lists the newly saved level.
                StartHost(10);
                Assert.False(GameHost.Find("LevelCell 21").GetComponent<UnityEngine.UI.Button>().interactable);
                Assert.True(Shown("LevelCell 24"));
                Assert.False(Shown("LevelCell 25"));
            }
            finally
            {
                Resources.Root = s_GameResources;
            }
        }

        [Fact]
        public void An_edit_saves_to_the_pattern_spawned_last_in_its_own_cells_and_keeps_a_levels_obstacles_of_unloaded_types()
        {
            GameHost host = Editor();
            // Type 999 matches no loaded obstacle type, so it is never spawned; the edit must
            // still keep it in the level's data.
            LevelData level = Variable.levelData = Level(Obs(0, 1, 0, 1), Obs(999, 2, 0, 4));
            host.Execute("button LevelEditorVariable SpawnLevel");
            host.Frames(1);
            // Setting a spawned brick's HitPoint and running a frame writes the value back into
            // the level's cell at row 1, column 0.
            Edit("Brick (1, 0)", 3);
            Assert.Equal("0@1,0:3 999@2,0:4", Cells(level));

            PatternTypeData pattern = ScriptableObject.CreateInstance<PatternTypeData>();
            pattern.ObsData = new[] { Obs(0, 0, 0, 1), Obs(0, 1, 2, 2) };
            pattern.Width = 4;
            pattern.Height = 3;
            Variable.pattern = pattern;
            host.Execute("button LevelEditorVariable SpawnPattern");
            host.Frames(1);
            // The pattern's cell (0, 0) is spawned as "Brick (6, -6)", yet the edit lands in the
            // pattern's own cell 0,0, and the level spawned earlier stays as it was.
            Edit("Brick (6, -6)", 9);
            Assert.Equal("0@0,0:9 0@1,2:2", Cells(pattern.ObsData));
            Assert.Equal("0@1,0:3 999@2,0:4", Cells(level));

            void Edit(string obstacle, int hitPoint)
            {
                GameHost.Find(obstacle).GetComponent<ObstacleBehaviour>().HitPoint = hitPoint;
                host.Frames(1);
            }
        }

        [Fact]
        public void FlipMap_mirrors_the_columns_and_swaps_the_mirrored_types()
        {
            GameHost host = Editor();
            // Worked case: Obs(10, 1, -6, 1) becomes 11@1,6:1, the column negated and type 10
            // swapped with 11 (12 with 13), while types 0 and 100 keep their ids and hit points
            // stay with their cells.
            LevelData level = Variable.levelData = Level(Obs(10, 1, -6, 1), Obs(11, 1, 2, 2), Obs(12, 2, 0, 3), Obs(13, 3, 5, 4), Obs(0, 4, -1, 5), Obs(100, 5, 3, 0));
            host.Execute("button LevelEditorVariable FlipMap");
            Assert.Equal("11@1,6:1 10@1,-2:2 13@2,0:3 12@3,-5:4 0@4,1:5 100@5,-3:0", Cells(level));
        }

        [Fact]
        public void The_text_map_import_reads_13_cells_a_row_from_the_end_through_the_kind_table()
        {
            GameHost host = Editor();
            // An empty level is spawned first, so the import has a spawned level to fill.
            Variable.levelData = Level();
            host.Execute("button LevelEditorVariable SpawnLevel");
            // 14 rows of 13 cells: the last cell is row 1, column -6; row 14 is above 13 + lineMax and is skipped.
            int[] kinds = new int[182], hps = new int[182];
            // Each triple is {index, kind, hit points}.
            foreach (int[] cell in new[] { new[] { 181, 2, 5 }, new[] { 180, 4, 3 }, new[] { 169, 201, 1 }, new[] { 168, 5, 2 }, new[] { 100, 99, 4 }, new[] { 13, 206, 1 }, new[] { 0, 1, 1 } })
            {
                kinds[cell[0]] = cell[1];
                hps[cell[0]] = cell[2];
            }
            Variable.textMapLevel = new TextAsset(JsonSerializer.Serialize(new { ballCount = 50, hardBlockIndex = 0, blockKindList = kinds, blockHpList = hps }));
            // Index i is read as k = 181 - i, row k / 13 + 1, column k % 13 - 6: index 100 gives k
            // 81, row 7, column -3, and index 0 gives row 14, which is skipped.
            host.Execute("button LevelEditorVariable NewEmptyLevel");
            // Kind 2 doubles the hit points; 4/5 are the mirrored pair 11/10; 201 a laser, 206 a direction, an unknown kind a brick.
            Assert.Equal("500@13,6:1 0@7,-3:4 10@2,-6:2 100@1,6:1 11@1,-5:3 0@1,-6:10", Cells(Variable.levelData));
        }
    }
}
