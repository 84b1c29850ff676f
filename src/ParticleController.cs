/*
 * Gives each spawned particle a random horizontal push toward -z, a random yaw and a scale of 0.5
 * to 1, and destroys it on touching ParticleSlayer.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour {

    Rigidbody _rigidbody;
	
    void OnEnable () {
        _rigidbody = transform.GetComponent<Rigidbody>();
        Vector3 force = (Random.onUnitSphere + Vector3.back)*0.03f;
        force.y = 0;
        _rigidbody.AddForce(force, ForceMode.Impulse);
        transform.eulerAngles = Vector3.up * Random.value * 180;
        transform.localScale = Vector3.one * Mathf.Max(Random.value, 0.5f);
        Random.seed++;
    }
	
	void OnTriggerEnter (Collider other) {
		if (other.name == "ParticleSlayer") {
            Destroy(gameObject);
        }
	}
}
