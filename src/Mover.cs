/*
 * Drives a CharacterController player from EasyJoystick events, walking with Move or flying with
 * Fly depending on the static onFly flag, and changing height with Altitude only while flying.
 * Each frame Update applies gravity and starts the Stepper coroutine, which lifts the controller
 * over low mesh obstacles. ButtonFly toggles between the StartFly and Land coroutines; Land
 * returns the player to the startFlyPos that StartFly recorded. The zenith and landing moves fade
 * whiteScreen's alpha up and back down, teleporting at the midpoint. The static flags and the
 * controller are shared with other classes, and the controller reference is only set once Start
 * runs.
 */
using System;
using UnityEngine;
using System.Collections;

using Object = UnityEngine.Object;

public class Mover : MonoBehaviour 
{
	/// <summary>
	/// Indices into audioSources: footsteps, one-shot action clips (fly, land, zenith, jump), and
	/// the altitude sound that Altitude starts and On_JoystickMoveEnd stops.
	/// </summary>
	private const int StepAudio = 0;
	private const int ActionAudio = 1;
	private const int MiscAudio = 2;

	/// <summary>
	/// True from the first line of StartFly until the end of Land, so input keeps going to Fly
	/// during the landing fade.
	/// </summary>
	public static bool onFly;
	public static bool flying;
	/// <summary>
	/// Set while the altitude stick is held so that Altitude starts its sound only once per hold.
	/// </summary>
	public static bool alting;

	/// <summary>
	/// Position when flight began; Land teleports back here.
	/// </summary>
	public static Vector3 startFlyPos;

	public float	moveBoost;
	public float	moveSpeed;
	public float	flyBoost;
	public float	flySpeed;
	public float	gravity;
	public float	altitudeBoost;
	public float	altitudeSpeed;

	/// <summary>
	/// Downward ray distance above which FallChecker treats the ground ahead as a drop.
	/// </summary>
	public float	dangerHeight;

	public float	stepFrames;
	/// <summary>
	/// Stepper casts horizontal rays from both points: an obstacle hit by the lower ray but not by
	/// the upper one counts as a step.
	/// </summary>
	public Transform stepMinHeight;
	public Transform stepMaxHeight;

	public Transform	zenithPos;

	public UITexture	whiteScreen;

	public AudioSource[]	audioSources;

	public AudioClip toFlyClip;
	public AudioClip toGroundClip;
	public AudioClip jumpClip;
	public AudioClip toZenithClip;
	public AudioClip[] stepsClips;

	
	private floors	 floor = floors.mud;
	public 	GroundController	gc;
	public 	GUIController		guiC;

	public	static	CharacterController	controler = null;
	/// <summary>
	/// Last stick axes, read by Stepper to tell which way the player is pushing; all are zeroed
	/// when either stick is released.
	/// </summary>
	private	float		jforw;
	private	float		jright;
	private	float		jup;

	/// <summary>
	/// True while Stepper lifts the player; it suppresses gravity and stops UpdateMovement starting
	/// another Stepper.
	/// </summary>
	private	bool		onStep;

	private	Vector3		velocity;


	public	Collider	flyButton;



	/// <summary>
	/// Built in Start: terrainMask (Touch and Ground) for the fall rays, meshMask (Mesh) for the
	/// step and animation rays.
	/// </summary>
	private	int			terrainMask;
	private	int			meshMask;
	private int			touchMask;

	private bool		playingstepAudio;
	private bool		playingAltUpClip;
	private bool		playingAltDownClip;
	private bool		playingFlyClip;

	/// <summary>
	/// Handlers are removed on both disable and destroy; removing a handler that is not subscribed
	/// leaves a C# event unchanged, so the double removal does nothing.
	/// </summary>
	void OnEnable()
	{
		EasyJoystick.On_JoystickMove += On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
	}
	void OnDisable()
	{
		EasyJoystick.On_JoystickMove -= On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
	}
	void OnDestroy()
	{
		EasyJoystick.On_JoystickMove -= On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
	}
	
	void Start()
	{
		// Spawns above the first safe area, using the area centre's y component as world z.
		transform.position = new Vector3(gc._safeAreas[0].center.x, 2, gc._safeAreas[0].center.y + 3.4f);
		onFly = false;
		alting = false;
		flying = false;
		touchMask = 1 << LayerMask.NameToLayer("Touch");
		controler = GetComponent<CharacterController>();
		terrainMask = 1 << LayerMask.NameToLayer("Touch");
		terrainMask |= 1 << LayerMask.NameToLayer("Ground");
		meshMask = 1 << LayerMask.NameToLayer("Mesh");
	}
	void Update()
	{

		UpdateMovement();
	}
	
	/// <summary>
	/// On the "Move" stick, axis y is forward and x is right; on the "Altitude" stick, jup is
	/// recorded even on the ground but only applied in flight.
	/// </summary>
	void On_JoystickMove(MovingJoystick move)
	{        
		if (move.joystickName == "Move")
		{
			jforw = move.joystick.JoystickAxis.y;
			jright = move.joystick.JoystickAxis.x;
			
			if(!onFly)
			{
				Move(jforw, jright);
			}
			else
			{
				Fly(jforw, jright);	
			}
		}
		if (move.joystickName == "Altitude")
		{
			jup = move.joystick.JoystickAxis.y;		
			if(onFly)
			{
				Altitude(jup);
			}		
		}
	}	
	
	/// <summary>
	/// Whichever stick ends, all axes and velocity are cleared, so releasing the altitude stick
	/// also zeroes the walk input that Stepper reads.
	/// </summary>
	void On_JoystickMoveEnd(MovingJoystick move)
	{        
		if (move.joystickName == "Move")
		{
			if(onFly)
			{
				flying = false;
				audioSources[StepAudio].Stop();
			}

		}
		if (move.joystickName == "Altitude")
		{
			alting = false;
			audioSources[MiscAudio].Stop();

		}
		jforw = 0;
		jright = 0;
		jup = 0;
		velocity = Vector3.zero;
	}

	/// <summary>
	/// The collider stays off until StartFly or Land re-enables it, so a second tap cannot start a
	/// toggle during a transition.
	/// </summary>
	public	void ButtonFly()
	{
		flyButton.enabled = false;
		if(onFly){
			StartCoroutine(Land());
		}
		else{
			StartCoroutine(StartFly());
		}
	}
	
	public	void ZenithButton()
	{
		StartCoroutine(ToZenith(transform.position));

	}
	/// <summary>
	/// Looks 10 units ahead on the Mesh layer and sets "looking" on the Animator of the hit
	/// object's first child.
	/// </summary>
	public	void PlayAnimationButton()
	{
		RaycastHit hit;
		if(Physics.Raycast(transform.position, transform.forward, out hit, 10f, meshMask)
		   && hit.transform.GetChild(0).GetComponent<Animator>() != null)
		{
			hit.transform.GetChild(0).GetComponent<Animator>().SetBool("looking", true);
		}
	}

	
	/// <summary>
	/// A stick magnitude of at least 0.9 applies moveBoost: (0.7, 0.7) gives about 0.99 and is
	/// boosted, while (0.5, 0) is not. FallChecker returns true only when velocity points along the
	/// probed direction, so at most one flag of each pair is set. A set flag removes that axis's
	/// component: pushing forward toward a drop cancels the forward part but keeps sideways motion.
	/// </summary>
	public	void Move(float front, float right)
	{

		float	tmpMagnitude = (float)Math.Sqrt(front * front + right * right);
		float	booster = 1f;
		if(tmpMagnitude >= 0.9)
		{
			booster = moveBoost;
		}

		
		float	speed = moveSpeed * booster;
		
		
		velocity = speed * (((front) * transform.forward) + ((right) * transform.right));
		
		
		int forw = (FallChecker(transform.forward, velocity))?1:0;
		int back = (FallChecker(-transform.forward, velocity))?1:0;
		int left = (FallChecker(-transform.right, velocity))?1:0;
		int right2 = (FallChecker(transform.right, velocity))?1:0;
		
		velocity -=
			((transform.forward)*speed*(front)*(forw)) + 
			((transform.forward)*speed*(front)*(back)) + 
				((transform.right)*speed*(right)*(right2)) + 
				((transform.right)*speed*(right)*(left));
		
		// At most one step sound starts per 0.5 s, because PlaySteps holds playingstepAudio for
		// that time.
		controler.Move(velocity * Time.smoothDeltaTime);	
		
		if(!playingstepAudio)
		{
			StartCoroutine(PlaySteps());
		}
	}
	/// <summary>
	/// Boosts like Move but with flyBoost. The forward part is projected onto the camera's forward,
	/// so pushing forward climbs or dives with the camera pitch. Its size shrinks by the cosine of
	/// the angle between the body and camera forward.
	/// </summary>
	public	void Fly(float front, float side)
	{
			float	tmpMagnitude = (float)Math.Sqrt(front * front + side * side);
			float	booster = 1f;
			if(tmpMagnitude >= 0.9)
			{
				booster = flyBoost;
			}

			Vector3 velocityX = (flySpeed) * booster * side *transform.right;
			Vector3 velocityZ = (flySpeed) * booster * front * transform.forward;

	
			Vector3 dir = Looker.cameraTransform.forward;
			Vector3 velocityZreal = Vector3.Dot(velocityZ, dir)*(dir);
			velocity = velocityX + velocityZreal;

			
			controler.Move(velocity * Time.smoothDeltaTime);
	}
	
	/// <summary>
	/// Moves along the camera's up, so a tilted camera gives diagonal motion. Pitch is 2 when
	/// rising and 1 when sinking, and is left as it was when up is exactly 0.
	/// </summary>
	public	void Altitude(float up)
	{
		AudioSource altSource = audioSources[MiscAudio];

		if(!alting)
		{
			altSource.Play();
		}
			alting = true;


		float tmpMagnitude = Mathf.Abs(up);
		float booster = (tmpMagnitude >= 0.9)?altitudeBoost:1;
		
		Vector3 velocityUp = booster * Looker.cameraTransform.up * up * altitudeSpeed;
		
		if(up >0 )
		{
			altSource.pitch = 2;
		}

		if(up<0)
		{
			altSource.pitch = 1;
			
		}

		controler.Move(velocityUp * Time.smoothDeltaTime);
	}
	/// <summary>
	/// Runs 26 iterations (num 0 to 25) with a step of 1/12, since frames/2 is 12 in integer
	/// division. Alpha rises from 0 to 1 over num 0 to 11, then falls over num 12 to 25, 14 steps,
	/// to about -0.17, which the clamp turns into 0. The teleport to highestY + 10 happens at num
	/// 12, while the screen is fully white.
	/// </summary>
	public	IEnumerator	ToZenith(Vector3	_pos)
	{
		int	frames = 25;
		Vector3 newPos = _pos;
 		newPos.y = SceneController.highestY + 10f;

		Camera cam = Looker.cameraTransform.GetComponent<Camera>();



		audioSources[ActionAudio].PlayOneShot(toZenithClip);

		for (int num = 0; num <= frames; num++)
		{
			if (num < frames / 2)
				whiteScreen.alpha += (1f/(frames/2));
			else
				whiteScreen.alpha -= (1f/(frames/2));

			if (num == (frames/2)){
				transform.position = newPos;
				cam.transform.eulerAngles = new Vector3(78f, cam.transform.eulerAngles.y, cam.transform.eulerAngles.z);
			}
			yield return null;
		}
		whiteScreen.alpha = Mathf.Clamp01(whiteScreen.alpha);
		yield return null;
	}

	/// <summary>
	/// Unity's Vector3 == compares within a small tolerance. When the normal is up and the piece
	/// count is under its limit, it runs the ToZenith fade, with the height taken from the dist
	/// table plus 15, and calls gc.SpecialObj at the midpoint. At the limit it only raises
	/// Alert(0); with a non-up normal below the limit it does nothing.
	/// </summary>
	public	IEnumerator	ToZenithSpecial(Vector3	_pos, RaycastHit	hitTmp)
	{

		if (hitTmp.normal == Vector3.up &&
		    SceneController.pieceCount[SceneController.type, SceneController.pieceNum] < 
		    SceneController.pieceLimit[SceneController.type, SceneController.pieceNum])
		{
		int	frames = 25;
		Vector3 newPos = _pos;
		newPos.y = SceneController.dist[SceneController.type, SceneController.pieceNum].y + 15f;

		Camera cam = Looker.cameraTransform.GetComponent<Camera>();
		
		
		
		audioSources[ActionAudio].PlayOneShot(toZenithClip);
		
		for (int num = 0; num <= frames; num++)
		{
			if (num < frames / 2)
				whiteScreen.alpha += (1f/(frames/2));
			else
				whiteScreen.alpha -= (1f/(frames/2));
			
			if (num == (frames/2)){
				transform.position = newPos;
				cam.transform.eulerAngles = new Vector3(78f, cam.transform.eulerAngles.y, cam.transform.eulerAngles.z);

				gc.SpecialObj(hitTmp, _pos);

			}
			yield return null;
		}
		whiteScreen.alpha = Mathf.Clamp01(whiteScreen.alpha);
		yield return null;
		}
		else if (SceneController.pieceCount[SceneController.type, SceneController.pieceNum] >= 
		         SceneController.pieceLimit[SceneController.type, SceneController.pieceNum])
		{
			guiC.Alert(0);
		}

	}


	private	void UpdateMovement()
	{
		Gravity();

		if(!onStep)
		{
			StartCoroutine(Stepper());
		}
	}

	/// <summary>
	/// Falls at a constant gravity units per second rather than accelerating; skipped while flying
	/// or stepping.
	/// </summary>
	private	void Gravity()
	{
		if (!controler.isGrounded && !onFly && !onStep)
		{

			controler.Move(-Vector3.up * gravity * Time.deltaTime);
		}	
	}
	

	/// <summary>
	/// Casts three downward rays: from the body 0.51 ahead, then from stepMaxHeight 0.55 and 0.6
	/// ahead. Each must land on terrain farther than dangerHeight or tagged "Abism", and any ray
	/// that finds no terrain within 50 units gives false. Even then it blocks only motion toward
	/// the edge, so the player can still back away.
	/// </summary>
	private	bool FallChecker(Vector3	direction, Vector3	velocity)
	{
		RaycastHit hit;
		
		if(Physics.Raycast((transform.position + 0.51f*direction), -transform.up, out hit, 50f, terrainMask))
		{
			if( hit.distance > dangerHeight || hit.transform.tag == "Abism")
			{
				if(Physics.Raycast((stepMaxHeight.position + 0.55f*direction), -transform.up, out hit, 50f, terrainMask))
				{
					if( hit.distance > dangerHeight || hit.transform.tag == "Abism")
					{
						if(Physics.Raycast((stepMaxHeight.position + 0.6f*direction), -transform.up, out hit, 50f, terrainMask))
						{
							if( hit.distance > dangerHeight || hit.transform.tag == "Abism")
							{
								if(Vector3.Dot(velocity, direction)>0)
								{
	     							return true;
								}
								return false;
							}
							return false;
						}
						return false;
					}
					return false;
				}
				return false;
			}			
			return false;
		}
		return false;
	}





	/// <summary>
	/// Runs only when grounded and not flying. A direction counts when the lower ray hits a mesh
	/// within 0.85, the upper ray does not, and the stick pushes that way by more than 0.4.
	/// </summary>
	private	IEnumerator	Stepper()
	{
		if (!onFly && controler.isGrounded)
		{


			// Because && and || short-circuit, only rays cast before the first true clause are
			// filled; the rest keep default hits with a null transform, which the selection loop
			// skips.
			RaycastHit[] rays = new RaycastHit [8];
			RaycastHit ray = new RaycastHit();
			float	minVel = 0.4f;
			float	rayDist = 0.85f;
			stepFrames =10;

			


			Debug.DrawRay(stepMinHeight.position, transform.forward*rayDist);
			if(Physics.Raycast((stepMinHeight.position), transform.forward, out rays[0], rayDist, meshMask) && !Physics.Raycast((stepMaxHeight.position), transform.forward, out rays[1], rayDist, meshMask)&& jforw > minVel||
			   Physics.Raycast((stepMinHeight.position), -transform.forward, out rays[2], rayDist, meshMask) && !Physics.Raycast((stepMaxHeight.position), -transform.forward, out rays[3], rayDist, meshMask) && jforw < -minVel||
			   Physics.Raycast((stepMinHeight.position), transform.right, out rays[4], rayDist, meshMask) && !Physics.Raycast((stepMaxHeight.position), transform.right, out rays[5], rayDist, meshMask) && jright > minVel||
			   Physics.Raycast((stepMinHeight.position), -transform.right, out rays[6], rayDist, meshMask) && !Physics.Raycast((stepMaxHeight.position), -transform.right, out rays[7], rayDist, meshMask) && jright < -minVel && !onStep)
			{
				Debug.Log ("entered stepper");

				for (int i = 0; i < rays.Length ; i++)// this loop is to check wich movement is being done
				{
					if (i<3)
					{
						if(jforw > minVel || jforw < -minVel)
						{
							if(rays[i].transform != null)
							{
								ray = rays[i];
							}
						}
					}
					if (i>3 && jright > minVel || jright < -minVel)
					{
						if(rays[i].transform != null)
						{
							ray = rays[i];
						}
					}
					i++;
				}

				onStep = true;
				Debug.Log(ray.transform.name);
				// Lifts one unit above the obstacle's bounds top: with the top at 1.5 and the
				// player at 1.0, height is 1.5, moved as 0.15 per frame over 10 frames.
				float	height = (ray.collider.bounds.max.y - transform.position.y) +1;

				for(int i = 0; i < stepFrames;i++)
				{
					controler.Move(Vector3.up * (height/ stepFrames));
					yield return null;
				}

				// onStep stays set through this pause, so gravity and a new Stepper wait until the
				// lift has settled.
				yield return new WaitForSeconds(0.1f);

				audioSources[ActionAudio].PlayOneShot(jumpClip);
				Debug.Log("exited stepper");
				onStep = false;
			}
			yield return null;
		}
	}
	/// <summary>
	/// Sets onFly first so that joystick input switches to Fly at once. Over 50 frames it rises
	/// 0.01 per frame (0.5 units in all) and widens the field of view by 0.3 per frame (15
	/// degrees), which ends at 75 only if it started at 60.
	/// </summary>
	private	IEnumerator	StartFly()
	{
		onFly = true;
		startFlyPos = transform.position;
		Camera cam = Looker.cameraTransform.GetComponent<Camera>();
		
		audioSources[ActionAudio].PlayOneShot(toFlyClip);
		int	frames = 50;
		float finalZoom = 75f;

		for(int i = 0; i < frames; i++)
		{
			transform.position = transform.position + Vector3.up * 0.01f;
			cam.fieldOfView = cam.fieldOfView + ((finalZoom-60)/frames);
			yield return null;
		}
		flyButton.enabled = true;
		yield return null;
	}
	/// <summary>
	/// With frames/2 at 17, alpha rises 17 steps of 1/17 and falls 19, then is clamped. At num 17
	/// it resets the camera pitch, teleports to startFlyPos and sets the field of view back to 60.
	/// </summary>
	private	IEnumerator	Land()
	{
		int	frames = 35;
		Camera cam = Looker.cameraTransform.GetComponent<Camera>();



		audioSources[ActionAudio].PlayOneShot(toGroundClip);
		
		for (int num = 0; num <= frames; num++)
		{
			if (num < frames / 2)
				whiteScreen.alpha += (1f/(frames/2));
			else
				whiteScreen.alpha -= (1f/(frames/2));

			
			if (num == (frames/2)){
				cam.transform.localEulerAngles = new Vector3(0f, cam.transform.localEulerAngles.y, cam.transform.localEulerAngles.z);
				transform.position = startFlyPos;
				cam.fieldOfView = 60;
			}
			yield return null;
		}
		flyButton.enabled = true;
		whiteScreen.alpha = Mathf.Clamp01(whiteScreen.alpha);
		onFly = false;
		yield return null;
	}
	
	/// <summary>
	/// Holds playingstepAudio for half a second to space out footsteps.
	/// </summary>
	private	IEnumerator	PlaySteps()
	{
		playingstepAudio = true;
		PlayStepSound(floor);
		yield return new WaitForSeconds(0.5f);
		playingstepAudio = false;
	}
	
	/// <summary>
	/// stepClip stays null for any floor other than mud, or when stepsClips is empty.
	/// </summary>
	private	void PlayStepSound(floors floor)
	{
		
		AudioClip stepClip= null;
		
		switch(floor)
		{
		case floors.mud:
			
			if (stepsClips.Length > 0)
			{

				stepClip = stepsClips[UnityEngine.Random.Range(0, stepsClips.Length)];
			}	
			break;
		}
		
		audioSources[StepAudio].PlayOneShot(stepClip);
	}


}
