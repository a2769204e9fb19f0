/// <summary>
/// Gives a spawned smoke particle random drag, trail widths and trail duration, then pushes it once
/// and schedules its destruction. Gravity pulls it down as the trail renders.
/// </summary>
[System.Serializable]
public class smork_trail : UnityEngine.MonoBehaviour
{
	public float force;
	public UnityEngine.TrailRenderer trailRenderer;
	public virtual void Start()
	{
		this.GetComponent<UnityEngine.Rigidbody>().drag = UnityEngine.Random.Range(0f, 1f);
		trailRenderer.endWidth = 1 + UnityEngine.Random.value * 6;
		trailRenderer.startWidth = 0.1f + UnityEngine.Random.value * 0.5f;
		trailRenderer.time = 0.3f + UnityEngine.Random.value * 4;
		this.GetComponent<UnityEngine.Rigidbody>().useGravity = true;
		trailRenderer.enabled = true;
		// The horizontal components lie in ±force and the vertical in 0 to force, so the push
		// never points downward when force is positive. The whole vector is then scaled by 0.5 to
		// 1.5.
		this.GetComponent<UnityEngine.Rigidbody>().AddForce(new UnityEngine.Vector3(UnityEngine.Random.Range(-this.force, this.force), UnityEngine.Random.Range(0, this.force), UnityEngine.Random.Range(-this.force, this.force)) * (0.5f + UnityEngine.Random.value));
		// Lifetime follows endWidth, which is 1 to 7, so the object lives 3 to 9 seconds.
		UnityEngine.Object.Destroy(this.gameObject, trailRenderer.endWidth + 2);
	}
	public virtual void Main()
	{
	}
}
