/*
 * Runs a tile-chaining battle on a square grid of five cells a side, or four with the FourByFour
 * modification. Initialise resets all state and must run before SetupBoard fills boardTilesArray,
 * which reuses tiles pooled in turnedOffTiles before instantiating new ones. While a press is
 * held, TileClicked grows connectedList; a release or a broken chain calls ResolveChain, which
 * trades damage between enemy and player. DeleteTiles then pools the chain, compacts the grid and
 * respawns one tile fewer after a delay. Rotating the board changes which way tiles fall and which
 * edge new tiles enter from, and animRunning and rotateAnimRunning keep rotations out while tiles
 * settle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameBoardManager : MonoBehaviour {
	/// <summary>
	/// The first instance to wake becomes the shared instance; later ones leave it unchanged.
	/// </summary>
	public static GameBoardManager instance;
	public BoardTile tilePrefab;
	public Player player;
	public Enemy enemy;
	public Transform bottomBorder;
	public Transform leftBorder;
	public Transform rightBorder;
	public Transform topBorder;
	public GameObject dirtyTiles;
	/// <summary>
	/// The color logic relies on this layout: index 0 is the blocking color, index 1 the universal
	/// color that matches any chain, and indices from 2 on are the normal colors, of which the
	/// first 4 plus boardModificationColor are used.
	/// </summary>
	public List<Color> possibleColors;
	/// <summary>
	/// Entry edge for respawned tiles; LetTilesFall resets it for each rotation before SpawnTile
	/// reads it.
	/// </summary>
	private Vector2Int spawnBorder = new Vector2Int(-1, BOARD_SIZE);
	/// <summary>
	/// Static, so a FourByFour size carries over until Initialise resets it to 5.
	/// </summary>
	private static int BOARD_SIZE = 5;
	private const float borderDistPerTile = 0.88f;
	/// <summary>
	/// Added to the base four normal colors; OneColorMore makes it 1 (five colors), OneColorLess
	/// makes it -1 (three).
	/// </summary>
	private int boardModificationColor = 0;
	private bool boardModificationBlockTiles = false;
	private bool boardModificationUniversalTiles = false;
	/// <summary>
	/// Universal tiles already spawned this game; GetRandomColor stops after one.
	/// </summary>
	private int boardModificationUniversalTilesCount = 0;
	private bool touchDown = false;
	private bool animRunning = false;
	private bool rotateAnimRunning = false;
	/// <summary>
	/// Color the current chain must match; a universal tile sets it to universal until the next
	/// clicked tile replaces it.
	/// </summary>
	private Color linkColor;
	private E_BoardRotation boardRotation = E_BoardRotation.None;
	private BoardTile[,] boardTilesArray;
	/// <summary>
	/// Tiles of the current chain in the order they were added; the last one is the tile the next
	/// one must touch.
	/// </summary>
	public List<BoardTile> connectedList;
	/// <summary>
	/// Pool of switched-off tiles; SetupBoard and WaitAndSpawnBricks take tiles from its end.
	/// </summary>
	private List<BoardTile> turnedOffTiles;
	/// <summary>
	/// Starts at the full board count. Each resolved chain and each Annihilate lowers it by one,
	/// because one tile fewer than was removed is respawned, and Summon adds six. Below 3 the enemy
	/// wins.
	/// </summary>
	private int numberOfVisibleTiles;
	public bool gameEnded = false;
	private bool locked = false;
	/// <summary>
	/// Indexed from the end by chain length: a chain of n tiles, where n is at most this list's
	/// length, hurts the player by the entry at Count - n.
	/// </summary>
	private List<int> enemyDamageList;
	private int enemyDamageListLength;

	//Stats for Endscreen
	private int damageTaken = 0;
	private int longestchain = 0;
	private int numberOfAttacks = 0;
	private int score = 0;

	private MainGamePanel gamePanel;

	public bool AnimRunning { get => animRunning; set => animRunning = value; }
	public bool RotateAnimRunning { get => rotateAnimRunning; set => rotateAnimRunning = value; }
	/// <summary>
	/// Clearing touchDown means a press held while locking will not resolve a chain on release.
	/// </summary>
	public bool Locked { get => locked; set { locked = value; touchDown = false; } }
	public List<int> SetDamageList {
		set {
			enemyDamageList = value;
			// Count is cached here, so later edits to the same list are not reflected in
			// enemyDamageListLength.
			enemyDamageListLength = value.Count;
		}
		get {
			return enemyDamageList;
		}
	}

	private void Awake() {
		if (instance == null)
			instance = this;

		connectedList = new List<BoardTile>();
		turnedOffTiles = new List<BoardTile>();
	}

	public void Initialise(List<E_BoardModification> boardModifications, MainGamePanel gamePanel) {
		// Pools the previous board's tiles while BOARD_SIZE still matches the old array; resetting
		// the size first would walk a 4×4 array with a 5×5 loop.
		if (boardTilesArray != null)
			TurnAllTilesOff();

		boardModificationColor = 0;
		boardModificationBlockTiles = false;
		boardModificationUniversalTiles = false;
		boardModificationUniversalTilesCount = 0;

		// Reset before applying modifications, because the static value survives from the last
		// game; everything below that depends on size reads the final value.
		BOARD_SIZE = 5;
		SetModifications(boardModifications);

		BoardTile.BOARD_SIZE = BOARD_SIZE;
		BoardTile.isBoardEvenTiles = (BOARD_SIZE % 2) == 0;

		this.gamePanel = gamePanel;
		score = 0;
		gamePanel.SetScore(score);
		touchDown = false;
		animRunning = false;
		rotateAnimRunning = false;
		gameEnded = false;
		locked = false;
		boardRotation = E_BoardRotation.None;
		damageTaken = 0;
		longestchain = 0;
		numberOfAttacks = 0;
		numberOfVisibleTiles = BOARD_SIZE * BOARD_SIZE;
		connectedList = new List<BoardTile>();

		// Maximum health is 20 plus 2 per shield level, e.g. level 3 gives 26; ResolveChain uses
		// the same formula for the win-health ratio.
		player.SetPlayer(20 + PlayerPreferences.pp.shieldLevel * 2);
		boardTilesArray = new BoardTile[BOARD_SIZE, BOARD_SIZE];

		transform.eulerAngles = Vector3.zero;
		gameObject.transform.position = Vector3.down * 0.17f;

		SetBoundaries();
	}

	private void SetBoundaries() {
		// With 5 tiles each border sits 0.88 × 2.5 + 0.5 = 2.7 units from the center; with 4 tiles
		// it sits 2.26 units away.
		float d = BOARD_SIZE / 2f;
		bottomBorder.localPosition = Vector3.down * (borderDistPerTile * d + 0.5f);
		leftBorder.localPosition = Vector3.left * (borderDistPerTile * d + 0.5f);
		rightBorder.localPosition = Vector3.right * (borderDistPerTile * d + 0.5f);
		topBorder.localPosition = Vector3.up * (borderDistPerTile * d + 0.5f);
	}

	private void SetModifications(List<E_BoardModification> boardModifications) {
		foreach (E_BoardModification boardMod in boardModifications) {
			switch (boardMod) {
				case E_BoardModification.BlockingTiles:
					boardModificationBlockTiles = true;
					break;
				case E_BoardModification.OneColorLess:
					// Color changes stack, so two OneColorLess entries remove two colors.
					boardModificationColor--;
					break;
				case E_BoardModification.OneColorMore:
					boardModificationColor++;
					break;
				case E_BoardModification.UniversalTiles:
					boardModificationUniversalTiles = true;
					boardModificationUniversalTilesCount = 0;
					break;
				case E_BoardModification.FourByFour:
					BOARD_SIZE = 4;
					break;
			}
		}
	}

	private void Update() {
		if (gameEnded)
			return;

		if (locked)
			return;

		// Only the first touch is followed. Both the touch and mouse paths set touchDown on press
		// and resolve a non-empty chain on release.
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);

			if (touch.phase == TouchPhase.Began)
				touchDown = true;
			else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
				if (connectedList.Count > 0 && touchDown)
					ResolveChain();

				touchDown = false;
			}
		}

		if (Input.GetMouseButtonDown(0))
			touchDown = true;
		else if (Input.GetMouseButtonUp(0)) {
			if (connectedList.Count > 0 && touchDown)
				ResolveChain();

			touchDown = false;
		}
	}

	public void TileClicked(BoardTile tileClicked, bool firstTile = false) {
		if (gameEnded)
			return;

		if (tileClicked.Color == possibleColors[0]) {
			//Block
			return;
		}
		// On the first tile, or after a universal tile, the chain adopts the clicked tile's color,
		// so a chain that starts on a universal tile takes the color of whatever follows it.
		if (firstTile || linkColor == possibleColors[1]) {
			//Universal
			linkColor = tileClicked.Color;
		}

		// A tile that repeats, is not orthogonally next to the last one or has the wrong color
		// ends the drag by resolving the chain built so far.
		if (touchDown || firstTile) {
			if (IsNeighbouringWithPreviousTile(tileClicked) && DoColorsMatch(tileClicked.Color)) {
				AudioHandler.instance.PlaySound(E_SoundType.TileClicked);
				tileClicked.ScaleTileDown();
				connectedList.Add(tileClicked);
			} else {
				ResolveChain();
			}
		}
	}

	public void GameEnded() {
		gameEnded = true;

		TurnAllTilesOff();
		// Moves the board out of view rather than destroying it; Initialise later moves it back.
		gameObject.transform.position = Vector3.left * 10f;
		dirtyTiles.SetActive(false);
	}

	/// <summary>
	/// Every remaining tile goes into turnedOffTiles and its cell becomes null, so SetupBoard can
	/// reuse it.
	/// </summary>
	private void TurnAllTilesOff() {
		for (int i = 0; i < BOARD_SIZE; i++) {
			for (int j = 0; j < BOARD_SIZE; j++) {
				if (boardTilesArray[j, i] != null) {
					boardTilesArray[j, i].TurnTileOff();
					turnedOffTiles.Add(boardTilesArray[j, i]);
					boardTilesArray[j, i] = null;
				}
			}
		}
	}

	//Spells
	public void HealPlayer() {
		player.Heal();

		// Each spell spends one charge from actions and records one cast in spellsCast.
		PlayerPreferences.pp.actions[(int)E_PlayerActions.HealPotion]--;
		PlayerPreferences.pp.spellsCast[(int)E_PlayerActions.HealPotion]++;

		AudioHandler.instance.PlaySound(E_SoundType.SpellHeal);
		gamePanel.SetActionButtons();
		// Unlocking re-enables input handling in Update.
		Locked = false;
	}

	public void SpawnTiles() {
		// Needs six free cells and no tiles still falling into them; WaitAndSpawnBricks spawns count
		// minus one, so passing 7 places six.
		if (boardTilesArray.Cast<BoardTile>().Count(t => t == null) >= 6 && !animRunning) {
			StartCoroutine(WaitAndSpawnBricks(7));

			AudioHandler.instance.PlaySound(E_SoundType.SpellSummon);
			numberOfVisibleTiles += 6;
			PlayerPreferences.pp.actions[(int)E_PlayerActions.Summon]--;
			PlayerPreferences.pp.spellsCast[(int)E_PlayerActions.Summon]++;
			gamePanel.SetActionButtons();
		}

		// Locked is cleared even when the spell was refused, and in that case no charge is spent.
		Locked = false;
	}

	public void ShuffleTiles() {
		// The coroutine clears Locked itself once all swaps are done, so this method does not.
		StartCoroutine(ChangeTileColors());

		AudioHandler.instance.PlaySound(E_SoundType.SpellShuffle);
		PlayerPreferences.pp.actions[(int)E_PlayerActions.Shuffle]--;
		PlayerPreferences.pp.spellsCast[(int)E_PlayerActions.Shuffle]++;
		gamePanel.SetActionButtons();
	}

	public void AnnihilateTiles() {
		Dictionary<Color, int> colorsOnBoard = new Dictionary<Color, int>();

		Color leastCountColor = Color.clear;
		// 100 is above any possible tile count, so the first color present replaces it; on a tie
		// the earlier color index is kept.
		int curLowestCount = 100;
		for (int i = 0; i < (4 + boardModificationColor); i++) {
			int countColor = GetCount(GetColor(i));
			if (countColor > 0 && countColor < curLowestCount) {
				curLowestCount = countColor;
				leastCountColor = GetColor(i);
			}
		}

		AudioHandler.instance.PlaySound(E_SoundType.SpellAnnihilate);
		Debug.Log($"Least color: {leastCountColor} with {curLowestCount} tiles.");
		// The chosen tiles go through the same DeleteTiles path as a chain, so one tile fewer than
		// was removed is respawned.
		PutTilesIntoConnectedList(leastCountColor);
		DeleteTiles();

		numberOfVisibleTiles--;
		PlayerPreferences.pp.actions[(int)E_PlayerActions.Annihilate]--;
		PlayerPreferences.pp.spellsCast[(int)E_PlayerActions.Annihilate]++;
		gamePanel.SetActionButtons();

		if (numberOfVisibleTiles < 3) {
			GameEnded();
			GameUIManager.Instance.SomeoneWon(E_PlayerType.Enemy, longestchain, numberOfAttacks, damageTaken);
		}

		Locked = false;
	}

	private int GetCount(Color col) {
		int count = 0;
		for (int i = 0; i < BOARD_SIZE; i++) {
			for (int j = 0; j < BOARD_SIZE; j++) {
				if (boardTilesArray[i, j] != null && boardTilesArray[i, j].Color == col)
					count++;
			}
		}

		return count;
	}

	private void PutTilesIntoConnectedList(Color col) {
		for (int i = 0; i < BOARD_SIZE; i++) {
			for (int j = 0; j < BOARD_SIZE; j++) {
				if (boardTilesArray[i, j] != null && boardTilesArray[i, j].Color == col)
					connectedList.Add(boardTilesArray[i, j]);
			}
		}
	}

	public void SetupBoard() {
		int k = 0;
		// Pooled tiles are reused from the end of the list first; only the shortfall is
		// instantiated.
		int turnedOff = turnedOffTiles.Count;
		for (int i = 0; i < BOARD_SIZE; i++) {
			for (int j = 0; j < BOARD_SIZE; j++) {
				if (turnedOff > 0) {
					BoardTile boardTile = turnedOffTiles[turnedOff - 1];
					// k equals i × BOARD_SIZE + j, numbering the cells row by row; initial colors
					// never include the universal one.
					boardTile.Initialise(k, j, i, GetRandomColor(true));
					boardTilesArray[j, i] = boardTile;
					turnedOffTiles.RemoveAt(turnedOff - 1);
					turnedOff--;
				} else {
					BoardTile boardTile = Instantiate(tilePrefab, transform).GetComponent<BoardTile>();
					boardTile.Initialise(k, j, i, GetRandomColor(true));
					boardTilesArray[j, i] = boardTile;
				}
				k++;
			}
		}

		if (boardModificationBlockTiles) {
			// With BlockingTiles, exactly one random cell is recolored to the blocking color.
			boardTilesArray[Random.Range(0, BOARD_SIZE), Random.Range(0, BOARD_SIZE)].Initialise(possibleColors[0]);
		}

		dirtyTiles.SetActive(true);
	}

	private void ResolveChain() {
		int connectedTiles = connectedList.Count;
		if (connectedTiles == 0)
			return;

		if (connectedTiles >= 8) {
			AchievementHandler.ah.CheckChainLengthAchievements(connectedTiles);
		}

		if (connectedTiles > longestchain) {
			longestchain = connectedTiles;
		}

		// A negative result means the chain was too short and hurts the player; a positive one
		// hits the enemy.
		int damage = CalculateDamageDone(connectedTiles);
		if (damage > 0) {
			enemy.TakeDamage(damage, connectedTiles);

			// A 3-tile chain only reaches this branch when the damage list has fewer than 3
			// entries. It still costs the player half the first entry, rounded up, e.g. 5 becomes
			// 3.
			if (connectedTiles == 3) {
				player.TakeDamage(Mathf.CeilToInt(enemyDamageList[0] / 2f), connectedTiles);
			}
		} else if (damage < 0) {
			player.TakeDamage(-damage, connectedTiles);
		}

		if (enemy.IsDead()) {
			GameEnded();

			// The count is still the full board only if the win comes on the first chain.
			if (numberOfVisibleTiles == BOARD_SIZE * BOARD_SIZE) {
				AchievementHandler.ah.BattleWinOneBlowAchievement();
			}

			// Remaining health as a fraction of the maximum set in Initialise, e.g. 13 of 26 gives
			// 0.5.
			AchievementHandler.ah.BattleHPWinAchievements((float)player.GetHealth() / (20 + PlayerPreferences.pp.shieldLevel * 2));
			
			GameUIManager.Instance.SomeoneWon(E_PlayerType.Player, longestchain, numberOfAttacks, damageTaken, score);
		} else if (player.IsDead()) {
			GameEnded();

			GameUIManager.Instance.SomeoneWon(E_PlayerType.Enemy, longestchain, numberOfAttacks, damageTaken);
		} else {
			// Each surviving chain costs the board one tile in total.
			numberOfVisibleTiles--;

			if (numberOfVisibleTiles < 3) {
				GameEnded();
				GameUIManager.Instance.SomeoneWon(E_PlayerType.Enemy, longestchain, numberOfAttacks, damageTaken);
			} else {
					DeleteTiles();
				connectedList.Clear();
			}

		}
	}

	private void DeleteTiles() {
		// Stays true until the respawn coroutine finishes, which blocks rotation and Summon in the
		// meantime.
		animRunning = true;

		AdjustHorizontalPositions();

		int connectedTiles = connectedList.Count;
		// Removed tiles join the pool before their cells are cleared; WaitAndSpawnBricks later
		// takes them back from the end.
		turnedOffTiles.AddRange(connectedList);

		for (int j = 0; j < connectedTiles; j++) {
			boardTilesArray[connectedList[j].X, connectedList[j].Y] = null;
			connectedList[j].TurnTileOff();
		}

		connectedList.Clear();
		// The grid is compacted at once, before any new tile appears, so spawn positions are
		// counted on the settled board.
		LetTilesFall();

		// A single removed tile is not replaced, which matches spawning count minus one.
		if (connectedTiles > 1) {
			StartCoroutine(WaitAndSpawnBricks(connectedTiles));
		}
		else {
			animRunning = false;
		}
	}

	private IEnumerator WaitAndSpawnBricks(int connectedTiles) {
		yield return new WaitForSeconds(1f);

		int[] freePos;
		int[] freePosOrig;
		// Lanes are columns when tiles fall vertically and rows after a quarter turn; two copies
		// are taken so the spawn depth can be derived.
		if (boardRotation == E_BoardRotation.None || boardRotation == E_BoardRotation.OneEighty) {
			freePos = FreePositionsInColumns();
			freePosOrig = FreePositionsInColumns();
		} else {
			freePos = FreePositionsInRows();
			freePosOrig = FreePositionsInRows();
		}

		AdjustHorizontalPositions();

		for (int j = 0; j < connectedTiles - 1; j++) {
			int turnedOff = turnedOffTiles.Count;

			int tileA = GetRandomSpawnNumber(freePos);
			// tileB is how many tiles this lane has already received in this batch: a lane with 3
			// free cells gives 0, then 1, then 2, so tiles stack inward from the entry edge.
			int tileB = freePosOrig[tileA] - freePos[tileA] - 1;

			SpawnTile(turnedOffTiles.Last(), tileA, tileB);
			turnedOffTiles.RemoveAt(turnedOffTiles.Count - 1);
		}

		int maxFall = LetTilesFall();
		// Waits 0.4 s per cell of the longest fall, e.g. 3 cells give 1.2 s, before allowing new
		// animations.
		yield return new WaitForSeconds(maxFall * 0.4f);
		animRunning = false;
	}

	private IEnumerator ChangeTileColors() {
		yield return null;

		List<BoardTile> activeBoardTiles = boardTilesArray.Cast<BoardTile>().Where(x => x != null).ToList();
		int tileCount = activeBoardTiles.Count;

		// Swaps colors between two distinct random tiles 100 times, one swap per frame; swapping
		// keeps each color's count unchanged.
		for (int i = 0; i < 100; i++) {
			BoardTile bt1 = activeBoardTiles[Random.Range(0, tileCount)];
			BoardTile bt2 = activeBoardTiles[Random.Range(0, tileCount)];
			while (bt1 == bt2)
				bt2 = activeBoardTiles[Random.Range(0, tileCount)];

			Color tempCol = bt1.Color;

			bt1.ChangeColor(bt2.Color);
			bt2.ChangeColor(tempCol);

			yield return null;
		}

		Locked = false;
	}

	private void SpawnTile(BoardTile tile, int spawnCoordA, int fromTop) {
		Vector2Int spawnCoords = spawnBorder;

		// spawnBorder marks the entry edge: an x of 0 or BOARD_SIZE - 1 means tiles enter along a
		// side, otherwise from the top or bottom.
		if (spawnCoords.x == 0 || spawnCoords.x == BOARD_SIZE - 1) {
			spawnCoords.y = spawnCoordA;
			// After a Left rotation entry starts at x = 0 and moves inward; after a Right rotation
			// it starts at x = BOARD_SIZE - 1 and moves back.
			spawnCoords.x += (spawnCoords.x == 0 ? fromTop : -fromTop);
		}
		else {
			spawnCoords.x = spawnCoordA;
			// With no rotation spawnBorder.y is 4 on a 5-wide board, so depth 0 lands in row 4 and
			// depth 1 in row 3; with OneEighty it starts at row 0 and grows.
			spawnCoords.y += (spawnCoords.y == 0 ? fromTop : -fromTop);
		}

		boardTilesArray[spawnCoords.x, spawnCoords.y] = tile;

		tile.RespawnTile(spawnCoords.x, spawnCoords.y, GetRandomColor());
	}

	private int GetRandomSpawnNumber(int[] freePos) {
		// Lane indexes run 0 to 4 regardless of BOARD_SIZE; on a 4×4 board the fifth count stays 0
		// and is never chosen. Callers must ask for no more tiles than there are free cells in
		// total.
		int r = Random.Range(0, 5);
		while(freePos[r] == 0) {
			r = Random.Range(0, 5);
		}
		freePos[r]--;

		return r;
	}

	/// <summary>
	/// freePositions[x] counts the empty cells in column x.
	/// </summary>
	private int[] FreePositionsInColumns() {
		int[] freePositions = new int[5];

		for (int j = 0; j < BOARD_SIZE; j++) {
			for (int i = 0; i < BOARD_SIZE; i++) {
				if (boardTilesArray[j, i] == null) {
					freePositions[j]++;
				}
			}
		}

		return freePositions;
	}

	/// <summary>
	/// freePositions[y] counts the empty cells in row y.
	/// </summary>
	private int[] FreePositionsInRows() {
		int[] freePositions = new int[5];

		for (int j = 0; j < BOARD_SIZE; j++) {
			for (int i = 0; i < BOARD_SIZE; i++) {
				if (boardTilesArray[i, j] == null) {
					freePositions[j]++;
				}
			}
		}

		return freePositions;
	}

	/// <summary>
	/// Clears both animation flags once the post-rotation fall has had 0.4 s per cell.
	/// </summary>
	private IEnumerator WaitAndEndSimulation(int maxFall) {
		yield return new WaitForSeconds(maxFall * 0.4f);
		animRunning = false;
		rotateAnimRunning = false;
	}

	private int CalculateDamageDone(int tilesConnected) {
		if (tilesConnected == 0) {
			return 0;
		}
		if (tilesConnected <= enemyDamageListLength) {
			// With a damage list of 3 entries, a 1-tile chain uses index 2 and a 3-tile chain uses
			// index 0.
			damageTaken += enemyDamageList[enemyDamageListLength-tilesConnected];
			return -enemyDamageList[enemyDamageListLength-tilesConnected];
		}

		// Only attacking chains score: 10 per tile plus the square of the length, e.g. 5 tiles
		// give 50 + 25 = 75.
		score += 10 * tilesConnected + tilesConnected * tilesConnected;
		gamePanel.SetScore(score);

		numberOfAttacks++;
		return DamageCalculator.CalculateDmg(tilesConnected); 
	}

	private bool IsNeighbouringWithPreviousTile(BoardTile tileClicked) {
		// An empty chain accepts any tile; otherwise the tile must be new to the chain and
		// orthogonally adjacent to the last one.
		if (connectedList.Count > 0) {
			BoardTile lastTile = connectedList[connectedList.Count - 1];

			if (connectedList.Contains(tileClicked)) {
				return false;
			} else if (!IsVectorNeighbouring(lastTile, tileClicked)) {
				return false;
			}
		}

		return true;
	}

	public void RotateBoard(int dir) {		//1 CCW, -1 CW
		if (rotateAnimRunning || animRunning)
			return;

		rotateAnimRunning = true;
		// Positions are adjusted, the grid is compacted for the new direction and rigidbodies are
		// disabled before the turn starts; they are re-enabled only when the turn ends.
		AdjustTilePositions();

		int maxFall = SetBoardRotation(dir);
		EnableDisableRigidbody(false);

		StartCoroutine(RotateBoardAnim(dir, maxFall));
	}

	private int SetBoardRotation(int dir) {
		int newRotation = (int)boardRotation;
		newRotation += dir;
		// Wraps the enum value within 0 to 3, so one step past 3 returns to 0 and one step before
		// 0 goes to 3.
		if (newRotation < 0)
			newRotation = 3;
		if (newRotation > 3)
			newRotation = 0;
		boardRotation = (E_BoardRotation)newRotation;

		spawnBorder = new Vector2Int(-1, BOARD_SIZE);

		return LetTilesFall();
	}

	private int LetTilesFall() {
		// Each rotation pairs a fall direction with the opposite entry edge: None falls toward y =
		// 0 and enters at the top row, Left falls toward the last x and enters at x = 0, OneEighty
		// falls toward the last y and enters at y = 0, and Right falls toward x = 0.
		switch (boardRotation) {
			case E_BoardRotation.None:
				spawnBorder = new Vector2Int(-1, BOARD_SIZE - 1);
				return SetNewTilePositionsRotNone();
			case E_BoardRotation.Left:
				spawnBorder = new Vector2Int(0, -1);
				return SetNewTilePositionsRotLeft();
			case E_BoardRotation.OneEighty:
				spawnBorder = new Vector2Int(-1, 0);
				return SetNewTilePositionsRotOneEighty();
			case E_BoardRotation.Right:
				spawnBorder = new Vector2Int(BOARD_SIZE - 1, -1);
				return SetNewTilePositionsRotRight();
		}

		return 0;
	}

	/// <summary>
	/// Scans rows from the floor up, so lower tiles settle before the ones above them slide down;
	/// returns the longest slide in cells.
	/// </summary>
	private int SetNewTilePositionsRotNone() {
		int maxFall = 0;
		int fall = 0;
		for (int i = 0; i < BOARD_SIZE; i++) {
			for (int j = 0; j < BOARD_SIZE; j++) {
				if (boardTilesArray[j, i] != null) {
					int curMaxJ = i;
					fall = 0;
					while (curMaxJ - 1 >= 0 && boardTilesArray[j, curMaxJ - 1] == null) {
						fall++;
						boardTilesArray[j, curMaxJ - 1] = boardTilesArray[j, curMaxJ];
						boardTilesArray[j, curMaxJ - 1].SetCoords(j, curMaxJ - 1);
						boardTilesArray[j, curMaxJ] = null;
						curMaxJ--;
					}
					if (maxFall < fall)
						maxFall = fall;
				}
			}
		}

		return maxFall;
	}

	/// <summary>
	/// Same compaction along x toward the last column, scanning from that side first.
	/// </summary>
	private int SetNewTilePositionsRotLeft() {
		int maxFall = 0;
		int fall = 0;
		for (int i = BOARD_SIZE - 1; i >= 0; i--) {
			for (int j = 0; j < BOARD_SIZE; j++) {
				if (boardTilesArray[i, j] != null) {
					int curMaxJ = i;
					fall = 0;
					while (curMaxJ + 1 < BOARD_SIZE && boardTilesArray[curMaxJ + 1, j] == null) {
						fall++;
						boardTilesArray[curMaxJ + 1, j] = boardTilesArray[curMaxJ, j];
						boardTilesArray[curMaxJ + 1, j].SetCoords(curMaxJ + 1, j);
						boardTilesArray[curMaxJ, j] = null;
						curMaxJ++;
					}
					if (maxFall < fall)
						maxFall = fall;
				}
			}
		}

		return maxFall;
	}

	/// <summary>
	/// Same compaction along y toward the last row, scanning from that side first.
	/// </summary>
	private int SetNewTilePositionsRotOneEighty() {
		int maxFall = 0;
		int fall = 0;
		for (int i = BOARD_SIZE - 1; i >= 0; i--) {
			for (int j = 0; j < BOARD_SIZE; j++) {
				if (boardTilesArray[j, i] != null) {
					int curMaxJ = i;
					fall = 0;
					while (curMaxJ + 1 < BOARD_SIZE && boardTilesArray[j, curMaxJ + 1] == null) {
						fall++;
						boardTilesArray[j, curMaxJ + 1] = boardTilesArray[j, curMaxJ];
						boardTilesArray[j, curMaxJ + 1].SetCoords(j, curMaxJ + 1);
						boardTilesArray[j, curMaxJ] = null;
						curMaxJ++;
					}
					if (maxFall < fall)
						maxFall = fall;
				}
			}
		}

		return maxFall;
	}

	/// <summary>
	/// Same compaction along x toward column 0, scanning outward from column 0.
	/// </summary>
	private int SetNewTilePositionsRotRight() {
		int maxFall = 0;
		int fall = 0;
		for (int i = 0; i < BOARD_SIZE; i++) {
			for (int j = 0; j < BOARD_SIZE; j++) {
				if (boardTilesArray[i, j] != null) {
					int curMaxJ = i;
					fall = 0;
					while (curMaxJ - 1 >= 0 && boardTilesArray[curMaxJ - 1, j] == null) {
						fall++;
						boardTilesArray[curMaxJ - 1, j] = boardTilesArray[curMaxJ, j];
						boardTilesArray[curMaxJ - 1, j].SetCoords(curMaxJ - 1, j);
						boardTilesArray[curMaxJ, j] = null;
						curMaxJ--;
					}
					if (maxFall < fall)
						maxFall = fall;
				}
			}
		}

		return maxFall;
	}

	/// <summary>
	/// Turns 90° per unit of dir about z over about half a second, adding to the current angle,
	/// e.g. 0 with dir -1 ends at -90, then snaps to the exact end angle.
	/// </summary>
	private IEnumerator RotateBoardAnim(int dir, int maxFall) {
		Vector3 startRot = transform.rotation.eulerAngles;
		Vector3 finishRot = Vector3.forward * 90 * dir;

		float time = 0;
		while (time < 1) {
			transform.eulerAngles = startRot + time * finishRot;
			time += Time.deltaTime * 2;
			yield return null;
		}
		transform.eulerAngles = startRot + finishRot;

		EnableDisableRigidbody(true);

		StartCoroutine(WaitAndEndSimulation(maxFall));
	}

	private void EnableDisableRigidbody(bool enable) {
		foreach (BoardTile boardTile in boardTilesArray) {
			if(boardTile != null)
				boardTile.EnableDisableRigidbody(enable);
		}
	}

	private void AdjustTilePositions() {
		foreach (BoardTile boardTile in boardTilesArray) {
			if (boardTile != null)
				boardTile.AdjustPosition();
		}
	}

	private void AdjustHorizontalPositions() {
		if (boardRotation == E_BoardRotation.None || boardRotation == E_BoardRotation.OneEighty) {
			foreach (BoardTile boardTile in boardTilesArray) {
				if (boardTile != null)
					boardTile.AdjustYPosition();
			}
		}
		else {
			foreach (BoardTile boardTile in boardTilesArray) {
				if (boardTile != null)
					boardTile.AdjustXPosition();
			}
		}
	}

	private bool DoColorsMatch(Color curTileColor) {
		// Universal tiles match any chain color.
		return curTileColor == linkColor || curTileColor == possibleColors[1];
	}

	/// <summary>
	/// Outside initial setup there is a 10% roll for the universal color, allowed once per game;
	/// otherwise a normal color is picked from index 2 up to 5 + boardModificationColor.
	/// </summary>
	private Color GetRandomColor(bool initialSetup = false) {
		if (!initialSetup &&
			boardModificationUniversalTiles && boardModificationUniversalTilesCount < 1 && 
			Random.Range(0, 100) < 10) {
			boardModificationUniversalTilesCount++;
			return possibleColors[1];		//Universal Tiles
		}

		return possibleColors[Random.Range(0, 4 + boardModificationColor) + 2];
	}

	private Color GetColor(int index) {
		return possibleColors[index + 2];
	}

	/// <summary>
	/// True only for a step of exactly one cell along one axis; diagonals and the same cell are
	/// rejected.
	/// </summary>
	private bool IsVectorNeighbouring(BoardTile lastTile, BoardTile curTile) {
		return (Mathf.Abs(lastTile.X - curTile.X) == 1 && Mathf.Abs(lastTile.Y - curTile.Y) == 0) ||
				(Mathf.Abs(lastTile.X - curTile.X) == 0 && Mathf.Abs(lastTile.Y - curTile.Y) == 1);
	}
}
