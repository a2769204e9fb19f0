/// <summary>
/// Fades this renderer's material alpha toward a target value at 1.5 units per second. Start shows
/// it fully opaque, and dark and bright switch the target between 1 and 0.
/// </summary>
[System.Serializable]
public class mask_effect : UnityEngine.MonoBehaviour
{
	public float mask_alpha;
	public virtual void Start()
	{
		this.GetComponent<UnityEngine.Renderer>().enabled = true;
		mask_alpha = 1;
		// Accessing material gives this renderer its own material instance, so the fade affects
		// only this object.
		UnityEngine.Color color = this.GetComponent<UnityEngine.Renderer>().material.color;
		color.a = this.mask_alpha;
		this.GetComponent<UnityEngine.Renderer>().material.color = color;
	}
	public virtual void Update()
	{
		if (this.GetComponent<UnityEngine.Renderer>().material.color.a != this.mask_alpha)
		{
			// MoveTowards never overshoots the target. Going from 1 to 0 takes about 0.67 seconds.
			float alpha = UnityEngine.Mathf.MoveTowards(this.GetComponent<UnityEngine.Renderer>().material.color.a, this.mask_alpha, UnityEngine.Time.deltaTime * 1.5f);
			UnityEngine.Color color = this.GetComponent<UnityEngine.Renderer>().material.color;
			color.a = alpha;
			this.GetComponent<UnityEngine.Renderer>().material.color = color;
		}
	}
	public virtual void dark()
	{
		this.mask_alpha = 1;
	}
	public virtual void bright()
	{
		this.mask_alpha = 0;
	}
	public virtual void Main()
	{
	}
}
