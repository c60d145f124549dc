/*
 * Moves the player across a tile grid each physics step and animates it, once go() has cleared the
 * waiting flag and a 1.2 second start delay has passed. Keyboard or joystick axes, a mouse or
 * touch point on the ground plane, or the virtual joystick write the shared h and v fields.
 * playerMoves then turns h and v into a translation, which is blocked per axis by checkCollision
 * against the current level grid in levelManager, and playerAnims turns them into levelManager
 * direction flags and a walk clip. While ball control is held, aura rings pulse and every ball is
 * pulled toward the player. The electric bonus swaps the active skin children and lets the player
 * walk through one extra block type.
 */
using UnityEngine;
using System.Collections;

public enum enumTuto {
	BlueBlock,
	Magnet,
	RedBlock,
	GreenBlock,
	ProgressiveBlock,
	MovableBlock,
	BlueWall,
	RedWall,
	Teleport,
	Trap,
	Fireball,
	Multiball,
	Electricball,
	Shockball,
	Freezeball,
	Exit,
	LENGTH
}


public class playerControl : MonoBehaviour {
	[HideInInspector] public int lastCollision = -1;
	
	public Texture circleMove;
	public Texture circleCenter;
	
	public bool alternateMoveMode;
	public float magnetMagnitude;
	public float magnetForceEasy;
	public float magnetForceHard;
	/// <summary>
	/// Set in Start from the level difficulty, where 0 gives the easy value and 1 the hard value;
	/// any other difficulty leaves it at 0.
	/// </summary>
	private float magnetForce;
	
	private levelManager lvlMng;
	
	private GameObject ball;
	
	private int collisionChecked = -1;
	private bool electric = false;
	/// <summary>
	/// Start time; all movement input is ignored until 1.2 seconds after it.
	/// </summary>
	private float activationTimer;
	
	private bool waiting = true;
	
	/// <summary>
	/// Starts as "none" rather than empty, so the first deActivateSkin call still applies the
	/// normal skin.
	/// </summary>
	private string activeSkin = "none";
	
    public SoundController sounds;

	public float h;		// Horizontal Vector for direction
	public float v;		// Vertical Vector for direction
	/// <summary>
	/// Frame number of the last move() call, so move() acts at most once per frame.
	/// </summary>
	private int lastMove;
	
	private bool displayTouchControl = false;

	private Vector3 lastCursorPos = Vector3.zero;
	private Vector3 mouseStartPos = Vector3.zero;
	
	public bool ballControl;
	public GameObject[] ballControlAura;
	public GameObject ballControlArrows;
	private float maxAuraScale = 3.0f;
	
	private Vector3 lastTargetPoint = Vector3.zero;
	private CharacterController controller;
	
	private GameObject joystick;
	public VirtualJoystickRegion joystickManager;
	
	private static float customIOSSpeed() {
		return 1.2f;
	}
	
	void Start () {
		joystick = GameObject.FindWithTag("stick");
		joystickManager = joystick.GetComponent<VirtualJoystickRegion>();
		joystickManager.DisableJoystick();
		lvlMng = GameObject.FindGameObjectWithTag("levelManager").GetComponent<levelManager>();
		sounds = GameObject.Find("SoundController").GetComponent<SoundController>();
		activationTimer = Time.time;
		controller = GetComponent<CharacterController>();
		
		if(lvlMng.difficulty == 0) magnetForce = magnetForceEasy;
		if(lvlMng.difficulty == 1) magnetForce = magnetForceHard;

		// Forces the mouse mode back to direct targeting whatever the inspector says.
		alternateMoveMode = false;
	}
	
	void FixedUpdate () {
		if(waiting) return;
		// Runs every step so the skin and the electric pass-through follow the bonus as soon as it
		// appears or expires.
		checkBallBonuses();
		collisionChecked = -1;
		
		if(ball == null) ball = GameObject.FindGameObjectWithTag("ball");
		
		//Arrow Display is removed for the time being
		ballControl = lvlMng.getCurrentLevel().num > 3 && (Input.GetKey(KeyCode.Space) || Input.GetMouseButton(1) || Input.GetKey(KeyCode.JoystickButton8));
		
		// ballControl holds only on levels numbered above 3, while Space, the right mouse button
		// or joystick button 8 is held.
		if(ballControl)
		{
			for(int i = 0; i < ballControlAura.Length; i++)
			{
				// Phase is (time + 0.5*i) mod 1, so each ring is offset by half a cycle; the value
				// runs from 1.0 down to 0.2, e.g. phase 0.5 gives (1 - 0.177)*0.8 + 0.2 ≈ 0.86. It
				// shrinks the ring from scale 3.0 toward 0.6 while its alpha rises from 0 to 0.8.
				float auraDisplay = (1.0f - Mathf.Pow((Time.time + 0.5f*i)/1.0f%1.0f, 2.5f)) * 0.8f + 0.2f;
				
				ballControlAura[i].renderer.material.SetColor("_TintColor", new Color(0.0f, 0.5f, 0.8f, 1.0f-auraDisplay));
				ballControlAura[i].transform.localScale = new Vector3(maxAuraScale*auraDisplay, 0.0001f, maxAuraScale*auraDisplay);
				ballControlAura[i].transform.localRotation = Quaternion.Euler((Time.time + 0.1f*(i - 1.0f)) * -90.0f, 90.0f, 90.0f);
				
				ballControlAura[i].active = true;
			}
			
			
			
			//BALL ATTRACTION CODE, once a step whatever the number of aura rings
			GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");
			
			foreach (GameObject aBall in balls)
			{
				Vector3 diff = transform.position - aBall.transform.position;
				// Balls within 2 units are left alone. Beyond that the added speed is ball speed /
				// (65 - (magnetForce - distance)), e.g. speed 10, magnetForce 5, distance 4 gives
				// 10/64 ≈ 0.16 toward the player. The pull weakens with distance, and a ball at
				// rest gets no pull.
				if(diff.magnitude > 2) aBall.rigidbody.velocity += aBall.rigidbody.velocity.magnitude/(65.0f - (magnetForce - diff.magnitude))*diff.normalized;
			}
		}
		else
		{
			ballControlArrows.active = false;
			
			for(int b = 0; b < ballControlAura.Length; b++)
			{
				ballControlAura[b].active = false;
			}
		}
		
		if(Time.time - activationTimer > 1.2f)
		{
			h = 0;
			v = 0;
			h = cInput.GetAxisRaw("Horizontal")*1.5f;
			v = cInput.GetAxisRaw("Vertical")*1.5f;
			
			// Mouse and touch steering is used only when the axes give no input, so the keyboard
			// wins.
			if(h == 0 && v == 0) // Manage only if not moving
			{
				if(alternateMoveMode)
				{
					if(Input.GetMouseButtonDown(0))
					{
						// A press position of zero works as the "no drag" marker that
						// moveControllerWithMouse checks.
						mouseStartPos = Input.mousePosition;						
					}
					if(Input.GetMouseButtonUp(0))
					{
						mouseStartPos = Vector3.zero;
					}
				}

				if(Input.GetMouseButton(0))
				{
					moveControllerWithMouse();
				}
				else
				{
					// With no button held the player stops, so playerAnims picks idle.
					movement.isMoving = false;
				}
				
				playerAnims();
			}
			else
			{
				playerMoves();
				playerAnims();
			}
		} // End speed and anim management	
	}
	
	void moveControllerWithMouse() {
		// Don't use raycasts if clicking on the GUI
		// This is a HACK because I can't find an actual solution
		if (GUIUtility.hotControl != 0) {
			return;
		}
		
		// With several touches the first touch steers.
		if(Input.touchCount > 1) {
			lastCursorPos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0);
		}
		else {
			lastCursorPos = Input.mousePosition;
		}
		// A horizontal plane at the player's height, so the cursor ray lands on the ground the
		// player walks on.
		Plane playerMovementPlane = new Plane(Vector3.up, transform.position);
		Ray ray = Camera.main.ScreenPointToRay (lastCursorPos);
		
		float hitdist = 0.0f;
		
		if(playerMovementPlane.Raycast(ray, out hitdist))
		{
		    Vector3 targetPoint = ray.GetPoint(hitdist);
			
			if(lastTargetPoint != targetPoint) {
				lastTargetPoint = targetPoint;
			}
			
			if(!alternateMoveMode)
			{
				if(targetPoint == transform.position) {
					return;
				}
				
				// h and v become the raw world offset to the target (the *1.0f changes nothing),
				// so a distant target gives full speed once playerMoves clamps the magnitude.
				h = lastTargetPoint.x-transform.position.x*1.0f;
		        v = lastTargetPoint.z-transform.position.z*1.0f;
				
				playerMoves();
			}
			else
			{
				if(mouseStartPos == Vector3.zero) {
					return;
				}
				
				// In alternate mode the direction comes from the virtual joystick instead of the
				// cursor point, and only after a press position has been recorded.
				h = VirtualJoystickRegion.VJRnormals.x;
		        v = VirtualJoystickRegion.VJRnormals.y;
				
				playerMoves();
			}
		}
		else {
			movement.isMoving = false;
		}
	}

	void OnTriggerEnter(Collider hit)
	{
		if(hit.tag.CompareTo("ball") != 0) return;
    }

	void OnTriggerStay(Collider hit) // Custom code for easy collision without Box Collider
	{
		if(hit.gameObject.GetComponent<block>() != null)
		{
			// These IDs must match the list in checkCollision, or the push-out here and the grid
			// blocking would disagree.
			ArrayList passableBlockIDs= new ArrayList();
			passableBlockIDs.Add((int)enumType.air);
			passableBlockIDs.Add(6);
			passableBlockIDs.Add(14);
			passableBlockIDs.Add(16);
			passableBlockIDs.Add(17);
			
			if(!passableBlockIDs.Contains(hit.transform.GetComponent<block>().blockType))
			{
				float offsetX = 0.0f;
				float offsetZ = 0.0f;
				
				// The player is pushed along the axis of larger separation by 0.05/(delta + 0.01),
				// e.g. delta 0.5 pushes about 0.098. The sign follows the side the player is on,
				// and closer overlaps push harder.
				if(Mathf.Abs(transform.position.x-hit.transform.position.x) > Mathf.Abs(transform.position.z-hit.transform.position.z))
				{
					offsetX = 0.05f/(transform.position.x-hit.transform.position.x+0.01f);
				}
				else
				{
					offsetZ = 0.05f/(transform.position.z-hit.transform.position.z+0.01f);
				}
				
				// Direction of Translation was from Top to Down, which was resulting into some not-so-awesome collisions
				// This have been changed to translate in the other side, where the collision first occurs
				transform.Translate(new Vector3(offsetX, 0, offsetZ), Space.World);
			}
		}
	}
	
	// Called in FixUpdate
	void playerMoves()
	{
		movement.isMoving = Mathf.Abs(h) > 0 || Mathf.Abs(v) > 0;

		if (movement.isMoving)
		{
			Vector2 inputRaw = new Vector2(h, v);
			float inputMagnitude = inputRaw.magnitude;
			
			float targetSpeedX, targetSpeedZ;
			
			// Input below 0.1 counts as joystick drift: speed is zeroed and h and v are cleared.
			if(inputMagnitude < 0.1f) { // The 0.1 value is due to using a joystick and not keyboard
				targetSpeedX = 0.0f;
				targetSpeedZ = 0.0f;
				
				h = 0.0f;
				v = 0.0f;
			}else {
				targetSpeedX = h * movement.walkSpeed*4;
				targetSpeedZ = v * movement.walkSpeed*4;
				
				// Clamping the divisor to at least 2 scales small inputs down instead of
				// normalising them to full speed. With walkSpeed 3, keyboard h=1.5 gives 1.5*12/2
				// = 9, while a mouse target 5 units away gives 5*12/5 = 12.
				if(inputMagnitude < 2.0f) inputMagnitude = 2.0f;
				
				targetSpeedX = targetSpeedX / inputMagnitude;
				targetSpeedZ = targetSpeedZ / inputMagnitude;
			}

			Vector3 velocity = new Vector3 (0, 0, 0);
			
			// Each direction checks the two grid cells the player straddles on its leading edge
			// (ceil toward + and floor toward -). Vertical input drives local -x and horizontal
			// input drives local -y, because Translate works in the player's own rotated space.
			if (v > 0) 
			{
				int z = Mathf.CeilToInt (transform.position.z);
				int x = Mathf.FloorToInt (transform.position.x);
				if (!(checkCollision(x,z) || checkCollision(x+1,z))) 
				{
					velocity.x = -targetSpeedZ;
				}
			}
			
			if (v < 0) 
			{
				int z = Mathf.FloorToInt (transform.position.z);
				int x = Mathf.FloorToInt (transform.position.x);
				
				if (!(checkCollision(x,z) || checkCollision(x+1,z)))
				{
					velocity.x = -targetSpeedZ;
				}
			}
			
			if (h < 0) 
			{
				int z = Mathf.FloorToInt (transform.position.z);
				int x = Mathf.FloorToInt (transform.position.x);

				if (!(checkCollision(x,z) || checkCollision(x,z+1))) 
				{
					velocity.y = -targetSpeedX;
				}
			}
			
			if (h > 0) 
			{
				int z = Mathf.FloorToInt (transform.position.z);
				int x = Mathf.CeilToInt (transform.position.x);		
				if (!(checkCollision(x,z) || checkCollision(x,z+1))) 
				{
					velocity.y = -targetSpeedX;
				}
			}
			
			velocity *= Time.deltaTime;
			transform.Translate(velocity);
			
			Vector3 pos = transform.position;
			// Pins the player to height 0 after the translation.
			pos.y = 0;
			transform.position = pos;
		}
	}
	
	// Called in FixUpdate
	void playerAnims()
	{
		if(v > 0) lvlMng.moveUp = true; else lvlMng.moveUp = false;
		if(v < 0) lvlMng.moveDown = true; else lvlMng.moveDown = false;
		if(h < 0) lvlMng.moveLeft = true; else lvlMng.moveLeft = false;
		if(h > 0) lvlMng.moveRight = true; else lvlMng.moveRight = false;
		
		if(!movement.isMoving)
		{
			// Clip codes are 0 idle, 1 side, 2 up/down and 3 diagonal; a diagonal needs a vertical
			// and a horizontal flag at once.
			moveAnim(0);
		}
		else if(lvlMng.moveUp || lvlMng.moveDown)
		{
			if(lvlMng.moveLeft || lvlMng.moveRight) {
				moveAnim(3);
			}
			else {
				moveAnim(2);
			}
		}
		else if(lvlMng.moveLeft || lvlMng.moveRight)
		{
			moveAnim(1);
		}
		else
		{
			moveAnim(0);
		}
	}
	
	void OnGUI() {
		if(mouseStartPos != Vector3.zero)
		{
		}
	}
	
	void up()
	{
		v = 1.0f;
		lvlMng.moveUp = true;
	}
	
	void down()
	{
		v = -1.0f;
		lvlMng.moveDown = true;
	}
	
	void left()
	{
		h = -1.0f;
		lvlMng.moveLeft = true;
	}
		
	void right()
	{
		h = 1.0f;
		lvlMng.moveRight = true;
	}
	
	void move (Vector3 targetPoint)
	{
		// Runs once per frame. Each call moves moveSpeed*0.001*input, e.g. 2*0.001*1 = 0.002
		// units, with the same grid checks as playerMoves.
		if(lastMove == Time.frameCount)
		{
			return;
		}
		
		float step = 0.001f;
		

		
		if (v > 0) 
		{
			int z = Mathf.CeilToInt(transform.position.z);
			int x = Mathf.FloorToInt(transform.position.x);
			
			if (!(checkCollision(x,z) || checkCollision(x+1,z)))
			{
				transform.Translate (Vector3.left * moveSpeed * step  * v);
			}
		}
		
		if (v < 0) 
		{
			int z = Mathf.FloorToInt(transform.position.z);
			int x = Mathf.FloorToInt(transform.position.x);
			
			if (!(checkCollision(x,z) || checkCollision(x+1,z)))
			{
				transform.Translate (Vector3.left * moveSpeed * step  * v);
			}
		}
		
		if (h < 0) 
		{
			int z = Mathf.FloorToInt(transform.position.z);
			int x = Mathf.FloorToInt(transform.position.x);

			if (!(checkCollision(x,z) || checkCollision(x,z+1)))
			{
				transform.Translate (-Vector3.up * moveSpeed * step * h);
			}
		}
		
		if (h > 0) 
		{
			int z = Mathf.FloorToInt(transform.position.z);
			int x = Mathf.CeilToInt(transform.position.x);
			
			if (!(checkCollision(x,z) || checkCollision(x,z+1)))
			{
				transform.Translate (-Vector3.up * moveSpeed * step * h);
			}
		}
		
		// code for player anims
		if(Time.time - activationTimer > 1.2f)
		{
			if(h == 0 && v == 0)
			{
				moveAnim(0);
			}
			
			else if(lvlMng.moveUp || lvlMng.moveDown)
			{
				if(lvlMng.moveLeft || lvlMng.moveRight)
				{
					moveAnim(3);
				}
				else
				{
					moveAnim(2);
				}
			}
			
			else if(lvlMng.moveLeft || lvlMng.moveRight)
			{
				moveAnim(1);
			}
			else
			{
				moveAnim(0);
			}
		} // end activation timer
		
		lastMove = Time.frameCount;
	}
	
	/// <summary>
	/// Returns true when the cell blocks the player. x and z must lie inside the grid, since the
	/// array is indexed directly; with the electric bonus, block type 7 is also passable.
	/// </summary>
	bool checkCollision(int x, int z)
	{
		bool blocked = true;
		
		ArrayList passableBlockIDs= new ArrayList();
		passableBlockIDs.Add((int)enumType.air);
		passableBlockIDs.Add(6);
		passableBlockIDs.Add(14);
		passableBlockIDs.Add(16);
		passableBlockIDs.Add(17);
		
		if(passableBlockIDs.Contains(lvlMng.getCurrentLevel().grid[x,z])) blocked = false;

		
		if(electric){
			ArrayList electricPassableIDs= new ArrayList();
			electricPassableIDs.Add(7);
			if(electricPassableIDs.Contains(lvlMng.getCurrentLevel().grid[x,z])) blocked = false;
		}
		
		return blocked;
	}
	
	/// <summary>
	/// Plays the clip on every child that has it, and skips children already playing it so a walk
	/// cycle is not restarted each step.
	/// </summary>
	void moveAnim(int dir)
	{
		string clipName = string.Empty;

		switch(dir)
		{
			case 0: clipName = "idle"; break;
			case 1: clipName = "walk_Left"; break;
			case 2: clipName = "walk_Up"; break;
			case 3: clipName = "walk_45"; break;
		}
		
		foreach (Transform child in transform)
		{	
			if (child.animation != null && child.animation.GetClip(clipName) != null)
			{
				if (!child.animation.IsPlaying(clipName)) 
				{
					child.animation.Play(clipName);
				}
			}
		}
	}
	
	void checkBallBonuses()
	{
		if(lvlMng.activeBonuses.ContainsKey(bonus.bonusName.electric)) {electric = true;}
		else {electric = false;}

		if(electric) {activateSkin("electric");}
		else {deActivateSkin();}
	}
	
	void activateSkin(string skinName)
	{
		// Children are only re-toggled when the skin changes. Those whose name contains the skin
		// name or "b4" (any case) are shown, and all others are hidden.
		if(activeSkin != skinName) // Prevent CPU usage
		{
			foreach(Transform child in transform)
			{
				if(child.gameObject.name.ToLower().Contains(skinName.ToLower()) || child.gameObject.name.ToLower().Contains("b4"))
				{
					child.gameObject.SetActiveRecursively(true);
				}
				else
				{
					child.gameObject.SetActiveRecursively(false);
				}
			}
		}
		
		activeSkin = skinName;
	}
	
	void deActivateSkin() // Reset textures and colors
	{
		// Once reset, activeSkin is empty, so later calls return at once; a later activateSkin
		// then sees a new name and re-applies. Here "normal" is matched case-sensitively.
		if(activeSkin == string.Empty) return;
		
		foreach(Transform child in transform)
		{
			if(child.gameObject.name.Contains("normal") || child.gameObject.name.ToLower().Contains("b4"))
			{
				child.gameObject.SetActiveRecursively(true);
			}
			else
			{
				child.gameObject.SetActiveRecursively(false);
			}		
		}
		
		activeSkin = string.Empty;
	}
	
	void wait()
	{
		waiting = true;
	}
	
	void go()
	{
		waiting = false;
	}
	
	/// <summary>
	/// Of these settings, this class reads walkSpeed and uses isMoving as the moving flag shared
	/// between input handling and animation.
	/// </summary>
	[System.Serializable]
	public class PlatformerControllerMovement {
		public float walkSpeed = 3.0f;
		public float speedSmoothing = 5.0f;
		public float speedSmoothingWalk = 5.0f;
		public float speedSmoothingRun = 1.5f;
		
		[System.NonSerialized]public float movementSmoothingX = 0.0f;
		[System.NonSerialized]public float movementSmoothingY = 0.0f;

		[System.NonSerialized]public float speed = 0.0f;
		[System.NonSerialized]public bool isMoving = false;
		
		[System.NonSerialized]public CollisionFlags collisionFlags;
		[System.NonSerialized]public Vector3 velocity; // The current velocity of the game object
		[System.NonSerialized]public Vector3 direction = Vector3.zero;
		}
	
	
	public PlatformerControllerMovement movement;
	/// <summary>
	/// Scales move()'s per-call step only; playerMoves uses movement.walkSpeed instead.
	/// </summary>
	public float moveSpeed = 2;
}
