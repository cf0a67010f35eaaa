using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using Assets.Scripts.Tools;

public class StickyScript : MonoBehaviour {

	public GameObject stuckTriangle;

    public float connectionParticleDelay;
    public int particleCount;

	private bool stickyActive = true;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnEnable() {
		Assets.Scripts.Gameplay.EventManager.OnLevelWon += HandelLevelWon;
	}

	public void OnDisable() {
		Assets.Scripts.Gameplay.EventManager.OnLevelWon -= HandelLevelWon;
	}

	// Make this sticky active
	public void SetActive() {
		stickyActive = true;
		ParticleSystem stickyIdleSystem = GetComponentInChildren<ParticleSystem>();
		var stickyIdleEmmision = stickyIdleSystem.emission;
		stickyIdleEmmision.enabled = true;
	}

	//make this sticky not active (don't show on screen)
	public void SetInactive() {
		stickyActive = false;

		ParticleSystem stickyIdleSystem = GetComponentInChildren<ParticleSystem>();
		var stickyIdleEmmision = stickyIdleSystem.emission;
		stickyIdleEmmision.enabled = false;
	}

	//if our triangle hits this collider with another triangle, we don't let us move.
	private void OnTriggerEnter2D(Collider2D other) {

		if (!stickyActive) {
			return;
		}

		if(other.gameObject.tag == Constants.TAG_STICKY_EDGE) {

			//in the case that more than one sticky is in the overlap, inactive it	(deactivate stickies before use)
			StickyScript otherSticky = other.gameObject.GetComponent<StickyScript>();
			if (otherSticky != null) {
				otherSticky.SetInactive();
			}
		}

		if (other.gameObject.layer == LayerMask.NameToLayer(Constants.TRIANGLE_LAYER) || other.gameObject.layer == LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER)) {
			TriangleController triController = GameObject.FindObjectOfType<TriangleController>();
			triController.setStickyTouch(true, this.gameObject.transform.parent.gameObject, other.gameObject);

			ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particleSystem in particleSystems) {
                if(particleSystem.gameObject.name.Contains("StickyParticles")) {
					//use this to turn off idle
					var emission = particleSystem.emission;
					emission.enabled = false;
				}else if(particleSystem.gameObject.name.Contains("TriangleParticles") && other.gameObject.layer != LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER)) {
					//use this to emit bits
					StartCoroutine(EmitConnectionWithDelay(particleSystem, particleCount));
				}
            }
		}
	}


	private void OnTriggerExit2D(Collider2D other) {

		if (!stickyActive) {
			return;
		}

		if (other.gameObject.tag == Constants.TAG_STICKY_EDGE) {
			StickyScript otherSticky = other.gameObject.GetComponent<StickyScript>();
			if (otherSticky != null) {
				otherSticky.SetActive();
				Debug.Log("Enabling other sticky edge");
			}
  		}

		if (other.gameObject.layer == LayerMask.NameToLayer(Constants.TRIANGLE_LAYER) || other.gameObject.layer == LayerMask.NameToLayer(Constants.FIXED_TRIANGLES_LAYER)) {

			ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particleSystem in particleSystems) {
				if(particleSystem.gameObject.name.Contains("StickyParticles")) {
					//use this to turn idle back on
					var emission = particleSystem.emission;
					emission.enabled = true;
				}else if(particleSystem.gameObject.name.Contains("TriangleParticles")) {
					//stop emitting bits
					var emission = particleSystem.emission;
					emission.enabled = false;
				}
			}
		}
	}

	private void HandelLevelWon() {

		//trying to find the idle particle system of this gameobject
		stickyActive = false;

		Transform stickyParticles = transform.Find("StickyParticles");

		//disable it
		ParticleSystem stickyIdleSystem = stickyParticles.GetComponent<ParticleSystem>();
		var stickyIdleEmmision = stickyIdleSystem.emission;
		stickyIdleEmmision.enabled = false;
	}

    private IEnumerator EmitConnectionWithDelay(ParticleSystem system, int particleCount) {
        yield return new WaitForSeconds(connectionParticleDelay);
        system.Emit(particleCount);
    }

}
