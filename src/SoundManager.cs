using UnityEngine;

/// <summary>
/// Plays the game's sound effects once each on its AudioSource; the ids index its clips.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public const int SOUND_JUMP_0 = 0;

	public const int SOUND_EAT = 1;

	public const int SOUND_HURT = 2;

	public const int SOUND_DIE = 3;

	public static SoundManager inst;

	[SerializeField]
	private AudioClip[] clips;

	private AudioSource source;

	private void Awake()
	{
		inst = this;
		source = GetComponent<AudioSource>();
	}

	public void play(int id)
	{
		source.PlayOneShot(clips[id]);
	}
}
