/*
 * Keeps up to 1500 splatter decals in a ring of data slots and shows them through one particle
 * system. Each new splat overwrites the next slot, wrapping to slot 0 when the ring is full. The
 * whole ring is then copied into the particle array and handed to the system with the count of
 * filled slots. Clear hides every decal by resetting the counters.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class SplatterParticlesPool : MonoBehaviour
{
	public static SplatterParticlesPool instance;
	
	int maxParticles = 1500;
	ParticleData[] particleData = null;
	int particleIndex = 0;
	// Slots that hold a decal; stays at maxParticles once the index has wrapped.
	int particleCount = 0;
	
	private ParticleSystem.Particle[] particles = null;
	
	private float particleSizeMin = 1f;
	private float particleSizeMax = 1.5f;
	
	private ParticleSystem decalParticleSystem;
	
	private void Awake() {
		instance = this;
		
		particles = new ParticleSystem.Particle[maxParticles];
		particleData = new ParticleData[maxParticles];
	
		// init particleData
		for (int i = 0; i < maxParticles; i++)
			particleData[i] = new ParticleData();
	
		decalParticleSystem = GetComponent<ParticleSystem>();
	}
	
	private void Start() {
	
	}
	
	public void AddParticle(Vector3 pos, Vector3 rot, Color col) {
		AddParticleData(pos, rot, col);
		DrawParticles();
	}
	
	public void AddParticle(ParticleCollisionEvent collisionEvent, Color col) {
		AddParticleData(collisionEvent, col);
		DrawParticles();
	}

	private void AddParticleData(ParticleCollisionEvent collisionEvent, Color col) {
		// The wrap happens before writing: after 1500 adds the index is 1500, so add 1501 resets
		// it, writes slot 0 and leaves the index at 1, replacing the oldest decal.
		if (particleIndex >= maxParticles) {
			particleIndex = 0;
		}
		
		var normalRotation = Quaternion.LookRotation(collisionEvent.normal);
		var vec = normalRotation.eulerAngles;
		// The surface normal sets the facing, and a random spin around it varies the decals.
		vec.z = UnityEngine.Random.Range(0, 360);
		
		particleData[particleIndex].position = collisionEvent.intersection;
		particleData[particleIndex].rotation = vec;
		particleData[particleIndex].color = col;
		particleData[particleIndex].size = UnityEngine.Random.Range(particleSizeMin, particleSizeMax);
	
		particleIndex++;
	}
	
	private void AddParticleData(Vector3 pos, Vector3 rot, Color col)
	{
		if (particleIndex >= maxParticles)
			particleIndex = 0;
	
		particleData[particleIndex].position = pos;
		particleData[particleIndex].rotation = rot;
		particleData[particleIndex].color = col;
		particleData[particleIndex].size = UnityEngine.Random.Range(particleSizeMin, particleSizeMax);
	
		particleIndex++;
	}
	
	/// <summary>
	/// Copies every slot, then passes the filled ones to the particle system.
	/// </summary>
	private void DrawParticles()
	{
		// Before the first wrap the count follows the index, e.g. 40 after 40 adds.
		particleCount = Math.Max(particleCount, particleIndex);
		for (int i = 0; i < particleData.Length; i++)
		{
			particles[i].position = particleData[i].position;
			particles[i].rotation3D = particleData[i].rotation;
			particles[i].startColor = particleData[i].color;
			particles[i].startSize = particleData[i].size;
		}
	
		decalParticleSystem.SetParticles(particles, particleCount);
	}
	
	public void Clear()
	{
		// Resetting the index and count hides all decals. The slot data remains until later splats
		// overwrite it.
		particleIndex = 0;
		particleCount = 0;
		DrawParticles();
	}
}
