/*
 * Drives a pool of 100 rain drops by hand, overwriting the particle system's positions and alphas
 * each frame from RainParticle objects. Each drop spawns inside the camera view, fades in, moves
 * with the shared vel, fades out and respawns. The view corners are refreshed every frame so the
 * drops follow the camera.
 */
using UnityEngine;

public class RainHandler : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem particleSystem;

	[SerializeField]
	public Vector3 vel;

	[SerializeField]
	private AudioPlayer rainAudio;
	
	private ParticleSystem.Particle[] ps;
	private RainParticle[] RainParticles;

	private Camera c;
	public Vector3 bottomLeft;
	public Vector3 topRight;

	private int maxParticles = 100;

	private bool isInited;
	private int updateCounter;
	void Start()
	{
		isInited = false;
		// Setup is delayed by 0.1 s, and Update does nothing until it has run.
		Invoke("Init", 0.1f);
	}

	private void Init()
	{
		c = (Camera)Object.FindObjectOfType(typeof(Camera));
		// The first drops spawn across the view, so its corners are needed before Update runs.
		bottomLeft = c.ViewportToWorldPoint(new Vector3(0f, 0f, -c.transform.position.z));
		topRight = c.ViewportToWorldPoint(new Vector3(1f, 1f, -c.transform.position.z));
		ps = new ParticleSystem.Particle[maxParticles];

		RainParticles = new RainParticle[maxParticles];
		for(int i = 0; i < maxParticles; i++)
		{
			RainParticle p = new RainParticle();
			p.index = i;
			p.rainHandler = this;
			p.InitParticle();
			
			RainParticles[i] = p;
		}

		updateCounter = 0;
		isInited = true;

		rainAudio.Play();
	}

	void Update()
	{
		if(isInited == false)
		{
			return;
		}
		// Using the camera's negated z as depth maps the viewport corners onto the z = 0 plane for
		// a camera at negative z looking along +z.
		Vector3 viewportBottomLeft = new Vector3(0f, 0f, -c.transform.position.z);
		Vector3 viewportTopRight = new Vector3(1f, 1f, -c.transform.position.z);
		
		bottomLeft = c.ViewportToWorldPoint(viewportBottomLeft);
		topRight = c.ViewportToWorldPoint(viewportTopRight);
		
		float dt = Time.deltaTime;
		int numParticlesAlive = particleSystem.GetParticles(ps);
		
		// Frames where the system reports any count other than 100 live particles are skipped,
		// because drop i writes into slot i.
		if(numParticlesAlive != maxParticles)
		{
			return;
		}
		for(int i = 0; i < maxParticles; i++)
		{
			RainParticle p = RainParticles[i];
			p.UpdateParticle(dt, updateCounter);
			ps[i].position = p.pos;
			
			Color color = ps[i].startColor;
			color.a = p.alpha;
			ps[i].startColor = color;
		}
		particleSystem.SetParticles(ps, numParticlesAlive);
		
		updateCounter++;
		if(updateCounter >= maxParticles)
		{
			updateCounter = 0;
		}
	}
}

public class RainParticle
{
	public Vector3 pos;
	private float velY;

	private float xrange;

	private float time;
	private float timeMultiplier;

	public int index;
	
	public RainHandler rainHandler;

	private float maxTime;

	public float alpha;
	private int state;
	private float fadeSpeed = 10f;

	public void InitParticle()
	{
		this.pos.x = TNRandom.RandBetweenFloat(rainHandler.bottomLeft.x, rainHandler.topRight.x);

		// Drops spawn in a band from bottomLeft.y + 5 to topRight.y + 5, which is the view shifted
		// 5 units up.
		float topY = rainHandler.topRight.y + 5;
		float bottomY = rainHandler.bottomLeft.y + 5;

		this.pos.y = TNRandom.RandBetweenFloat(topY, bottomY);
		
		pos.z = 0f;
		velY = TNRandom.RandBetweenFloat(-2f, -3f);
		time = TNRandom.RandBetweenFloat(0f, 10f);
		// Each drop stays at full visibility for 0.1 to 0.3 s before it fades out.
		maxTime = time + TNRandom.RandBetweenFloat(0.1f, 0.3f);
		xrange = TNRandom.RandBetweenFloat(1f, 2f);
		timeMultiplier = TNRandom.RandBetweenFloat(0.1f, 0.2f);
		this.alpha = 0f;
		state = 0;
	}

	public void UpdateParticle(float dt, int updateCounter)
	{
		pos += rainHandler.vel * dt;
		
		if(state == 0)
		{
			// At a fadeSpeed of 10, a fade takes 0.1 s.
			alpha += dt * fadeSpeed;
			if(alpha >= 1f)
			{
				alpha = 1f;
			}
			time += dt;
			if(time >= maxTime)
			{
				state = 1;
			}//if pos.x is too far away, just init again
		
			else if((pos.x < rainHandler.bottomLeft.x -3f) || (pos.x > rainHandler.topRight.x + 3f) || (pos.y < rainHandler.bottomLeft.y + 2f))
			{
				// Respawning resets alpha to 0, so a drop that leaves the view early restarts
				// without fading out.
				InitParticle();
			}
		}
		else if(state == 1)
		{
			alpha -= dt * fadeSpeed;
			if(alpha <= 0f)
			{
				alpha = 0f;
				InitParticle();
			}
		}
	}
}
