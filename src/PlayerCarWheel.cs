/*
 * Tracks whether a car wheel is on the ground. On landing it spawns a dust burst and logs a Land
 * event, and it also measures the ground angle under the wheel. Collision callbacks set the floor
 * flags between physics steps, and the next update reacts to a landing and then clears the
 * one-step flags. FixedUpdate drives this for a player wheel, but with isAI set only UpdateFromCar
 * does.
 */
using UnityEngine;

public class PlayerCarWheel : MonoBehaviour
{
	[SerializeField]
	private GameObject debugGO;
	private bool isOnFloor;

	private bool justLandedOnFloor;
	private bool justLeftFloor;

	private Rigidbody2D rb;
	private CircleCollider2D circleCollider;
	
	private PlayerCar playerCarScr;

	private bool useRaycast;
	// Colliders touched now, so rolling from one onto the next keeps the wheel on the floor.
	private int floorContacts;

	private float onFloorTimer;
	private Vector2 hitNormal = new Vector2(1f, 0f);
	private Vector2 hitPoint = new Vector2(0f, 0f);

	public float hitAngle;
	private int lMask;

	public bool isAI;

	public bool IsOnFloor()
	{
		return isOnFloor;
	}

	public void SetMass(float mass)
	{
		// The body is fetched on each call, so these setters work even before Start has run.
		rb = GetComponent<Rigidbody2D>();
		rb.mass = mass;
	}

	public void SetDrag(float drag)
	{
		rb = GetComponent<Rigidbody2D>();
		rb.drag = drag;
	}

	public float GetMass()
	{
		rb = GetComponent<Rigidbody2D>();		
		return rb.mass;
	}

	void Start()
	{
		this.lMask = 1 << LayerMask.NameToLayer("Terrain");

		this.justLeftFloor = false;
		debugGO.SetActive(false);
		isOnFloor = false;
		onFloorTimer = 0f;
		
		justLandedOnFloor = false;
		
		this.rb = GetComponent<Rigidbody2D>();
		this.circleCollider = GetComponent<CircleCollider2D>();

		this.playerCarScr = GetComponentInParent<PlayerCar>();

		// Continuous detection keeps a fast wheel from passing through thin terrain between steps.
		rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
	}

	public void UpdateFromCar()
	{
		UpdateWithoutRaycast();
	}
	
	void FixedUpdate()
	{
		if(isAI)
		{
			return;
		}
		if(useRaycast)
		{
			UpdateWithRaycast();
		}
		else
		{
			UpdateWithoutRaycast();
		}
	}
	
	private void UpdateWithoutRaycast()
	{
		if(this.justLandedOnFloor)
		{
			onFloorTimer = 0f;
		}

		if(this.isOnFloor)
		{
			onFloorTimer += Time.deltaTime;
		}

		UpdateGenerateLandParticle();
		
		////RESET FOR NEXT PASS /////////////////
		justLeftFloor = false;
		justLandedOnFloor = false;

		if(isOnFloor)
		{
			CalculateAngleStuff();
		}
	}

	public void OnCollisionEnter2D(Collision2D collision)
	{
		if(useRaycast)
		{
			return;
		}
		floorContacts++;
		if(isOnFloor == false)
		{
			justLandedOnFloor = true;
		}
		isOnFloor = true;
	}
	
	public void OnCollisionExit2D(Collision2D collision)
	{
		if(useRaycast)
		{
			return;
		}
		floorContacts--;
		// Leaving one of two overlapping colliders, for example a count going from 2 to 1, returns
		// here with the wheel still on the floor.
		if(floorContacts > 0)
		{
			return;
		}
		if(isOnFloor == true)
		{
			justLeftFloor = true;
		}
		isOnFloor = false;
	}
	
	private void UpdateWithRaycast()
	{
		// The circle is half a unit wider than the wheel, so ground within 0.5 units counts as
		// floor.
		Collider2D result = Physics2D.OverlapCircle(rb.position, circleCollider.radius + 0.5f, lMask);
		
		if(result != null)
		{
			if(this.isOnFloor == false)
			{
				
				justLandedOnFloor = true;
			}
			else
			{
				justLandedOnFloor = false;
			}
			isOnFloor = true;
			
			onFloorTimer += Time.deltaTime;
		}
		else
		{
			isOnFloor = false;
			this.justLandedOnFloor = false;
			onFloorTimer = 0f;
		}
		UpdateGenerateLandParticle();
	}

	private void UpdateGenerateLandParticle()
	{
		if(justLandedOnFloor)
		{
			float speed = rb.velocity.magnitude;
			
			float speedMapMin = 5f;
			float speedMapMax = 15f;
			RaycastHit2D rcResult = DoRaycast(new Vector2(transform.position.x, transform.position.y));
			// With no terrain within 2 units below, no particle or event is produced.
			if(rcResult.collider != null)
			{
				// Speed 5 to 15 maps onto 0 to 1, so a landing at speed 10 gives 0.5.
				float scaleAmount = TNUtils.ScaleTo(0f, 1f, speedMapMin, speedMapMax, speed);
				
				GenerateLandedParticle(rcResult.point, scaleAmount);
								
				if(playerCarScr != null)
				{
					playerCarScr.AddRunEvent(RunEvent.EventType.Land, new Vector3(rcResult.point.x, rcResult.point.y, 0f), 0, scaleAmount, string.Empty);
				}
			}
		}
		if(isOnFloor)
		{
			CalculateAngleStuff();
		}
	}

	private void CalculateAngleStuff()
	{
		Vector2 pos = new Vector2(transform.position.x, transform.position.y);
		// Car rotation minus 90 degrees points down from the car body. At rotation 0 this is -90,
		// which gives the direction (0, -1).
		float angleRads = (playerCarScr.transform.rotation.eulerAngles.z - 90f);
		
		angleRads = (Mathf.Deg2Rad) * angleRads;
		
		Vector2 dir = new Vector2(Mathf.Cos(angleRads), Mathf.Sin(angleRads));

		float distance = 2;
		
		// This is a global Physics2D setting, so it also applies to every later query in the
		// scene.
		Physics2D.queriesHitTriggers = false;
		
		RaycastHit2D rcResult = Physics2D.Raycast(pos, dir, distance, lMask);
		// On a miss the previous normal, point and angle are kept. Flat ground has normal (0, 1),
		// which gives a hitAngle of 90.
		if(rcResult.collider != null)
		{
			this.hitNormal = rcResult.normal;
			this.hitPoint = rcResult.point;
			hitAngle = Mathf.Rad2Deg * Mathf.Atan2(this.hitNormal.y, this.hitNormal.x);
		}
	}

	public void GenerateLandedParticle(Vector2 pos, float speedScale)
	{
		GameObject go = GlobalDataAsset.GetAsset().prefabHolder.wheelLandedPrefabs[GameVars.currentZoneIndex];
		GameObject inst = Instantiate(go, pos, Quaternion.identity);
		
		ParticleSystem ps = inst.GetComponentInChildren<ParticleSystem>();
		ParticleSystem.EmissionModule em = ps.emission;
		
		// A scale of 0.5 gives an emission rate of 260, a scale of 0 gives 20 and a scale of 1
		// gives 500.
		float amount = TNUtils.ScaleTo(20, 500, 0, 1, speedScale);
		ParticleSystem.MinMaxCurve rate = em.rate;
		rate.constantMin = amount;
		rate.constantMax = amount;
		em.rate = rate;
		
		ps.Play();
		
	}
	
	private RaycastHit2D DoRaycast(Vector3 position)
	{
		Vector2 pos = position;
		// Unlike CalculateAngleStuff, this ray points straight down in world space, whatever the
		// car's tilt.
		Vector3 direction = new Vector3(0f, -1f, 0f);
		float distance = 2;
		int lMask = 1 << LayerMask.NameToLayer("Terrain");	
		Physics2D.queriesHitTriggers = false;
		
		RaycastHit2D rcResult = Physics2D.Raycast(pos, direction, distance, lMask);
		return rcResult;
		
	}
	
	public void OnDrawGizmos()
	{
		if(isOnFloor)
		{
			GizmoHelper.DrawLine(hitPoint, hitPoint + hitNormal * 3f, Color.white);
		}
	}
}
