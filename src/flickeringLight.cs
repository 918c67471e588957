using UnityEngine;

/// <summary>
/// A lightning flash of the rain: RainMgr switches its object on; it sounds the thunder (unless
/// RainMgr muted it) and, once the flash is over, switches its object off again.
/// </summary>
public class flickeringLight : MonoBehaviour
{
	public AudioSource Thunder;
	// Seconds a flash lasts.
	public float flashTime = 0.5f;
	private float elapsed;

	public virtual void Update()
	{
		if (elapsed == 0 && Thunder != null && !Thunder.mute)
			Thunder.Play();
		elapsed += Time.deltaTime;
		if (elapsed >= flashTime)
		{
			elapsed = 0;
			gameObject.SetActiveRecursively(false);
		}
	}
}
