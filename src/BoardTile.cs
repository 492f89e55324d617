/*
 * Controls one board tile: its grid coordinates, its colour and matching sprite, its on-screen
 * place, and its physics and mouse input. The static BOARD_SIZE and isBoardEvenTiles are shared by
 * every tile and decide where AdjustPosition and its variants put it. A tile that is turned off
 * makes those methods do nothing and has its rigidbody fully frozen. Presses and hovers go to
 * GameBoardManager unless the board is locked or rotating.
 */
using UnityEngine;

public class BoardTile : MonoBehaviour {

	public static int BOARD_SIZE = 4;
	public static bool isBoardEvenTiles = true;

	public Sprite defaultTile;
	public Sprite goldTile;
	public Sprite blackTile;

	[SerializeField] private int x;
	[SerializeField] private int y;

	private const float TILE_SIZE = 0.88f;

	private int id;
	private Rigidbody2D rb;
	private SpriteRenderer sr;

	public bool isTileOff = false;

	public int ID 
	{
		get{ return this.id; }
		private set{ this.id = value; }
	}

	public int X 
	{
		get{ return x; }
		private set{ x = value; }
	} 

	public int Y 
	{
		get{ return y; }
		private set{ y = value; }
	}

	public Color Color { get; private set; }


	private void Awake()
	{
		// The visible sprite lives on the first child; scaling and tweens act on that child.
		sr = transform.GetChild (0).GetComponent<SpriteRenderer> ();
		rb = GetComponent<Rigidbody2D> ();
	}

	public void Initialise(int id, int xCoord, int yCoord, Color color)
	{	
		ID = id;
		X = xCoord;
		Y = yCoord;
		Color = color;

		isTileOff = false;
		AdjustPosition ();

		sr.color = color;
		sr.sprite = defaultTile;
		transform.GetChild (0).localScale = Vector3.one;

		gameObject.SetActive (true);
	}

	/// <summary>
	/// Only recolours the tile to the black sprite, tinted white so the sprite shows unchanged.
	/// Coordinates, position and active state stay as they are.
	/// </summary>
	public void Initialise(Color color){
		Debug.Log ("Tile " + x + " " + y + " is black");

		Color = color;

		sr.sprite = blackTile;
		sr.color = Color.white;
	}

	public void TurnTileOff()
	{
		// Stops any ScaleTileDown tween on the child before the object is deactivated.
		iTween.Stop (transform.GetChild (0).gameObject);
		gameObject.SetActive (false);
		isTileOff = true;
	}

	public void RespawnTile(int x, int y, Color color)
	{
			// Undoes ScaleTileDown: the scale returns to 1 here, and setting sr.color from color
			// restores that colour's alpha.
			transform.GetChild (0).localScale = Vector3.one;

			Color = color;
			sr.color = color;

			if (color == Color.white) {
				sr.sprite = goldTile;
			} else
				sr.sprite = defaultTile;

			SetCoords (x, y);

			// This must be cleared before AdjustPosition, which does nothing while isTileOff is
			// true.
			isTileOff = false;

			AdjustPosition ();

			TurnTileOn ();

			EnableDisableRigidbody (true);

			AdjustPosition ();
	}

	public void TurnTileOn()
	{
		gameObject.SetActive (true);
		isTileOff = false;
	}

	public void SetCoords(int x, int y)
	{
		X = x;
		Y = y;
	}

	public void ChangeColor(Color color)
	{
		Color = color;
		sr.color = color;

		if (color == Color.white) {
			sr.sprite = goldTile;
		} else if(color == Color.black){
			sr.sprite = blackTile;
			sr.color = Color.white;
		}
		else
			sr.sprite = defaultTile;
		
	}

	public void ScaleTileDown(){
		Color oneAColor = sr.color;
		oneAColor.a = 0.4f;

		iTween.Init (transform.GetChild (0).gameObject);

		iTween.ScaleTo (transform.GetChild (0).gameObject, Vector3.one * 0.7f , 0.3f);
		// Tweens from the current tint to the same tint at alpha 0.4 over 0.3 s, calling
		// OnColorUpdated on this object at each step.
		iTween.ValueTo (transform.GetChild (0).gameObject,
			iTween.Hash (
				"from", sr.color,
				"to", oneAColor, 
                "time",0.3f,
				"onupdatetarget", gameObject,
				"onUpdate","OnColorUpdated"
			)
		);
	}

	void OnColorUpdated(Color color){
		sr.color = color;
	}

	public void AdjustPosition()
	{
		if (!isTileOff) {
			
			// The offset uses integer division. With BOARD_SIZE 4 the offset is 2, and the
			// half-tile 0.44 gives x values of -1.32, -0.44, 0.44 and 1.32 for X from 0 to 3,
			// centred on 0. With size 5 and no half tile, X of 2 lands at 0.
			if (isBoardEvenTiles) {
				int offset = BOARD_SIZE / 2;
				this.transform.localPosition = new Vector3 ((X - offset) * TILE_SIZE + 0.44f, (Y - offset) * TILE_SIZE + 0.44f, 0);
			} else {
				int offset = BOARD_SIZE / 2;
				this.transform.localPosition = new Vector3 ((X - offset) * TILE_SIZE, (Y - offset) * TILE_SIZE, 0);
			}
		}
	}

	/// <summary>
	/// Keeps the current x and recomputes only y from Y, using the same mapping as AdjustPosition.
	/// </summary>
	public void AdjustXPosition(){
		if (!isTileOff) {
			
			if (isBoardEvenTiles) {
				int offset = BOARD_SIZE / 2;
				this.transform.localPosition = new Vector3 (this.transform.localPosition.x, (Y - offset) * TILE_SIZE + 0.44f, 0);
			} else {
				int offset = BOARD_SIZE / 2;
				this.transform.localPosition = new Vector3 (this.transform.localPosition.x, (Y - offset) * TILE_SIZE, 0);
			}
		}
	}

	/// <summary>
	/// Keeps the current y and recomputes only x from X.
	/// </summary>
	public void AdjustYPosition(){
		if (!isTileOff) {
			if (isBoardEvenTiles) {
				
				this.transform.localPosition = new Vector3 ((X - BOARD_SIZE / 2) * TILE_SIZE + 0.44f, this.transform.localPosition.y, 0);
			} else {
				this.transform.localPosition = new Vector3 ((X - BOARD_SIZE / 2) * TILE_SIZE, this.transform.localPosition.y, 0);
			}
		}
	}

	public void SpawnTile(Color color){
		
		Color = color;
		sr.color = color;
		// Sets the world position, not the local one, and leaves X, Y and the sprite unchanged.
		transform.position = new Vector3 (2, 2, 0);
		gameObject.SetActive (true);
		isTileOff = false;
	}

	public void EnableDisableRigidbody(bool enable){

		if (enable && !isTileOff) {
			// An active tile may move only along y. Passing false, or having the tile off, freezes
			// every axis.
			rb.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX;
		} else
			rb.constraints = RigidbodyConstraints2D.FreezeAll;
	}

	private void OnMouseDown()
	{
		if (!GameBoardManager.instance.Locked && !GameBoardManager.instance.RotateAnimRunning) {
			GameBoardManager.instance.TileClicked (this, true);
		}
	}

	private void OnMouseEnter()
	{
		// Hovering reaches TileClicked only once connectedList already holds tiles. It passes
		// false where OnMouseDown passes true.
		if (!GameBoardManager.instance.Locked && !GameBoardManager.instance.RotateAnimRunning && GameBoardManager.instance.connectedList.Count > 0) {
			GameBoardManager.instance.TileClicked (this, false);
		}
	}
}
