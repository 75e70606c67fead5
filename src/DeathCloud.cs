/*
 * Plays a one-shot particle burst with a tinted light and optional sound. play starts it after a
 * short delay, giving the gradient a random first colour. LateUpdate recolours every particle by
 * its age along that gradient, and Update drives the light from lightCurve while particles play.
 * With autoremove set, the object destroys itself once the particles and the sound have both
 * stopped.
 */
using UnityEngine;
using System.Collections;

public class DeathCloud : MonoBehaviour {
	private ParticleSystem ps;
	private ParticleSystem.Particle[] particles;
	
	private Light lightSource;

	public Color[] colors;
	public Gradient currentGradient;
	
	private bool autoremove = false;
	
	private float startTime;
	private bool wasPlaying;
	public float lightDuration = 2.0f;
	public AnimationCurve lightCurve = new AnimationCurve();
	
	void Start () {
		ps = GetComponent<ParticleSystem>();
		ps.Stop();
		ps.loop = false;
		
		particles = new ParticleSystem.Particle[ps.maxParticles];

		lightSource = GetComponentInChildren<Light>();
	}
	
	public void play(bool autoremove=false) {
		this.autoremove = autoremove;
		
		// Run after awake at least
		StartCoroutine(play_withWaitForInit());
	}
	
	private System.Collections.IEnumerator play_withWaitForInit() {
		// Lets play work before Start has run, for example on an object that was just
		// instantiated.
		if(ps == null) Start();
		
		yield return new WaitForSeconds(0.1f);
		
		newRandomColor();
		AudioSource aus = GetComponent<AudioSource>();
		if(aus) {
			aus.Play();
		}
		if(ps) {
			ps.Play();
		}
		
		startTime = Time.time;
	}
	
	private int numParticles;
	void LateUpdate() {
		numParticles = ps.GetParticles(particles);
		
		for(int i=0;i<numParticles;i++) {
			// Age fraction: a particle with a start lifetime of 2 and 0.5 left samples the
			// gradient at 0.75.
			particles[i].startColor = currentGradient.Evaluate((particles[i].startLifetime - particles[i].lifetime) / particles[i].startLifetime);
		}
		
		ps.SetParticles(particles,numParticles);
	}
	
	private void newRandomColor() {
		GradientColorKey[] gc = currentGradient.colorKeys;
	
		// Only the first colour key is replaced, and the light takes that same colour.
		gc[0].color = colors[Random.Range(0,colors.Length)];
		
		Gradient g = new Gradient();
		g.SetKeys(gc,currentGradient.alphaKeys);
		currentGradient = g;
		
		lightSource.color = gc[0].color;
	}
	
	void Update() {
		if(ps.isPlaying) {
			// Light movement
			float t = (Time.time - startTime) / lightDuration;
			lightSource.intensity = lightCurve.Evaluate(t);
			wasPlaying = true;
		} else {
			lightSource.intensity = 0.0f;
			
			AudioSource aud = GetComponent<AudioSource>();
			// wasPlaying prevents removal during the delay before playback has begun.
			if(autoremove && wasPlaying && (aud == null || !aud.isPlaying)) Destroy(gameObject);
		}
	}
}
