/*
 * Plays a character's clip by index, skipping a repeat for the same character while audio is still
 * playing; a different character overlaps via PlayOneShot.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class CharacterAudioController : MonoBehaviour {
	AudioSource audioSource;
	public AudioClip[] defaultCharacterSounds;
	int indexOfLastCharacter;

	void Awake() {
		audioSource = transform.GetComponent<AudioSource>();
	}

	public void PlayCharacterSound(int indexOfCharacter) {
		if(!audioSource.isPlaying || indexOfCharacter != indexOfLastCharacter)
			audioSource.PlayOneShot(defaultCharacterSounds[indexOfCharacter]);
		indexOfLastCharacter = indexOfCharacter;
	}
}
