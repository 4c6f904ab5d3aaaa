/*
 * Keeps one global instance holding a fire particle prefab, moved to sorting layer "Galaxy" at
 * order -50 so spawned copies draw there. Explosion spawns a copy at a position and destroys it
 * after its start lifetime; a second instance logs an error, then replaces the first.
 */
using UnityEngine;


public class SpecialEffectsScript : MonoBehaviour {


	public static SpecialEffectsScript Instance;
	
	public ParticleSystem fireEffect;

	void Awake () {
		
		if (Instance != null)
		{
			Debug.LogError ("Multiple instances of SpecialEffectsHelper!");
		}
		
		Instance = this;
		fireEffect.GetComponent<Renderer> ().sortingLayerName = "Galaxy";
		fireEffect.GetComponent<Renderer> ().sortingOrder = -50;
	}


	public void Explosion(Vector3 position) {
		instantiate(fireEffect, position);
	}
	
	private ParticleSystem instantiate(ParticleSystem prefab, Vector3 position) {
		ParticleSystem newParticleSystem = Instantiate(prefab, position, Quaternion.identity) as ParticleSystem;
		Destroy(newParticleSystem.gameObject, newParticleSystem.startLifetime);
		return newParticleSystem;
	}
	
}
