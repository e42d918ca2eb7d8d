/*
 * Drives the exhaust flame's emission from a turbo amount; InitForLevel records the flame's
 * starting rates and must run before SetRate.
 */
using UnityEngine;

public class CarTurboGFX
{
	ParticleSystem flame;
	
	// The flame's own emission rate is the rate at full turbo.
	float fullRateMin = 0.0f;
	
	float fullRateMax = 0.0f;
	
	
	//--------
	public void InitForLevel( PlayerCar car, CarAttachments carAttachments )
	{
		
		flame = carAttachments.exhaustPos.GetComponentInChildren<ParticleSystem>();
		
		ParticleSystem.MinMaxCurve rate = flame.emission.rate;
		
		fullRateMin = rate.constantMin;
		
		fullRateMax = rate.constantMax;
		
	}
	//--------
	public void SetRate( float rate )
	{
		
		ParticleSystem.EmissionModule em = flame.emission;
		
		ParticleSystem.MinMaxCurve emissionRate = em.rate;
		
		emissionRate.constantMin = fullRateMin * rate;
		emissionRate.constantMax = fullRateMax * rate;
		
		// The module and curve are copies, so only assigning back applies them; rate 0.5 on a
		// recorded maximum of 40 gives 20.
		em.rate = emissionRate;
		
	}
	//--------
	
}
