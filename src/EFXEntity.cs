/*
 * Pooled one-shot effect driven by a clock. Update advances Time until lifeTime, and the Time
 * setter acts as each threshold is crossed: it switches off the light after lightDuration, plays
 * the sound after soundDelay and returns the entity to its pool at lifeTime. OnEnable calls Init
 * on every reuse.
 */
using UnityEngine;

internal class EFXEntity : AEntity<EFXEntity>
{
	[Header("存在时间")]
	public float lifeTime = 10f;

	[Header("效果的照明光源")]
	public Light lightFlash;

	[Header("光源时间")]
	public float lightDuration = 0.02f;

	[Header("随机音效列表")]
	public AudioClip[] sounds;

	public float soundDelay;

	public AudioSource audioSource;

	private float time;

	private Rigidbody rigidbody;

	public Rigidbody Rigidbody
	{
		get
		{
			if (rigidbody == null)
			{
				rigidbody = GetComponent<Rigidbody>();
			}
			return rigidbody;
		}
	}

	public float Time
	{
		get
		{
			return time;
		}
		set
		{
			// Only forward moves fire thresholds, so Init's reset to zero fires none of them.
			if (value > time)
			{
				if (lightFlash != null && time <= lightDuration && value > lightDuration)
				{
					lightFlash.enabled = false;
				}
				if (audioSource != null && time <= soundDelay && value > soundDelay)
				{
					audioSource.Play();
				}
				if (time < lifeTime && value >= lifeTime)
				{
					DestroyObject();
				}
			}
			time = value;
		}
	}

	private void OnEnable()
	{
		Init();
	}

	private void Update()
	{
		if (Time < lifeTime)
		{
			Time += UnityEngine.Time.deltaTime;
		}
	}

	public override void Init()
	{
		if (audioSource != null)
		{
			audioSource.clip = sounds[UnityEngine.Random.Range(0, sounds.Length)];
		}
		if (lightFlash != null)
		{
			lightFlash.enabled = true;
		}
		Time = 0f;
	}

	public override EFXEntity GetObject()
	{
		return this;
	}
}
