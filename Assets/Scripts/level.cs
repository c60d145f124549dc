using UnityEngine;

/// <summary>
/// One level: its settings, the prefab placed for each grid value (blocks[value], none where the
/// entry is empty) and, once placed, its grid, read and written as grid[x, row].
/// </summary>
public class level : MonoBehaviour {

	public int num;
	public bool enableEnemies;
	/// <summary>
	/// Rated on the blocks destroyed when set, on the time against perfectTime otherwise.
	/// </summary>
	public bool isBlockScored;
	public float perfectTime = 30;
	public GameObject[] blocks;

	[HideInInspector]
	public int[,] grid;
	[HideInInspector]
	public int destroyableBlocks;

	/// <summary>
	/// Reads Resources/boss[n]: one line a row, comma separated grid values, an empty value is air.
	/// Boss grids may be wider than the 54 columns of a level.
	/// </summary>
	public int[,] getBossGrid (int boss) {
		TextAsset file = Resources.Load ("boss" + boss) as TextAsset;
		if (file == null)
			return null;
		string[] rows = file.text.Trim ().Split ('\n');
		int[,] bossGrid = new int[rows[0].Split (',').Length, rows.Length];
		for (int y = 0; y < rows.Length; y++) {
			string[] cells = rows[y].Trim ().Split (',');
			for (int x = 0; x < cells.Length && x < bossGrid.GetLength (0); x++) {
				if (cells[x] != "")
					bossGrid[x, y] = int.Parse (cells[x]);
			}
		}
		return bossGrid;
	}

	/// <summary>
	/// Places the prefab of each cell at (x, 0, row). Blocks tagged "collidable" are the ones a win
	/// needs: they go under BlocksToWin and are counted, the rest under Blocks. The ball's cell is
	/// air once it is placed. The player, the ball and the bosses are then let go.
	/// </summary>
	public void instanciateLevel (int[,] lines) {
		grid = lines;
		destroyableBlocks = 0;
		Transform blocksParent = GameObject.Find ("Blocks").transform;
		Transform blocksToWin = GameObject.Find ("BlocksToWin").transform;
		for (int y = 0; y < grid.GetLength (1); y++) {
			for (int x = 0; x < grid.GetLength (0); x++) {
				int value = grid[x, y];
				if (value <= 0 || value >= blocks.Length || blocks[value] == null)
					continue;
				GameObject placed = Instantiate (blocks[value], new Vector3 (x, 0f, y), Quaternion.identity) as GameObject;
				block scriptBlc = placed.GetComponent<block> ();
				scriptBlc.position = new Vector2 (x, y);
				scriptBlc.blockType = value;
				if (placed.CompareTag ("ball"))
					grid[x, y] = (int)enumType.air;
				if (placed.CompareTag ("collidable")) {
					placed.transform.parent = blocksToWin;
					destroyableBlocks++;
				} else {
					placed.transform.parent = blocksParent;
				}
			}
		}
		foreach (string tag in new string[] { "Player", "ball", "boss" }) {
			foreach (GameObject go in GameObject.FindGameObjectsWithTag (tag))
				go.SendMessage ("go", SendMessageOptions.DontRequireReceiver);
		}
	}
}
