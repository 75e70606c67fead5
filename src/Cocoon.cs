/*
 * Sways its parent around the z axis and fades the glitter material's tint alpha as enemies get
 * disabled. The enemy total is counted once at Start, while active enemies are recounted every
 * frame. Dialogue code reads numEnemiesAlive and wasInspected.
 */
using UnityEngine;


public class Cocoon : MonoBehaviour {
	[HideInInspector]
	public float numEnemiesTotal = 0.0f;
	
	[HideInInspector]
	public float numEnemiesAlive = 0.0f;
	
	public TouchablePointOfInterest inspectionHotspot;
	
	private Material glitter;
	
	public float angle = 2.0f;
	public float speed = 0.6f;
	
	private Quaternion qStart;
	private Quaternion qEnd;
	
	void Start () {
		// Expects the renderer to have at least two materials. The second one is handed to
		// UVAnimation so both scripts work on the same material instance.
		glitter = GetComponent<Renderer>().materials[1];
		GetComponent<UVAnimation>().material = glitter;
		
		numEnemiesTotal = Object.FindObjectsOfType<Enemy>().Length;
		numEnemiesAlive = numEnemiesTotal;
	}
	
	void Update () {
		qStart = Quaternion.AngleAxis(angle,Vector3.forward);
		qEnd = Quaternion.AngleAxis(-angle,Vector3.forward);
		
		// Maps the sine from -1..1 to 0..1, so the parent swings between +angle and -angle
		// degrees.
		Quaternion qLerped = Quaternion.Lerp(qStart,qEnd,(Mathf.Sin(Time.time * speed)+1) / 2.0f);
		
		transform.parent.rotation = qLerped;
		
		// Count alive enemies
		numEnemiesAlive = 0.0f;
		foreach(Enemy e in Object.FindObjectsOfType<Enemy>()) {
			if(e.isActiveAndEnabled) numEnemiesAlive += 1.0f;
		}
		
		Color c = glitter.GetColor("_TintColor");
		// With 4 enemies total and 1 still active, the alpha is 0.25; with none at Start it is 0.
		c.a = numEnemiesTotal > 0 ? numEnemiesAlive / numEnemiesTotal : 0f;
		glitter.SetColor("_TintColor",c);
	}
	
	public bool wasInspected {
		get {
			return inspectionHotspot.clicked >= 1;
		}
	}
}
