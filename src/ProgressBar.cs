/*
 * Shows a fraction as the x scale of a child named "progress", which Start resets to 0.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
	public ProgressBar ()
	{
		
	}
	
	void Start ()
	{
		setProgress(0);
	}
	
	void Update ()
	{

	}
	
	void Awake ()
	{
	}
	
	public void setProgress (float progress)
	{
		// Input is clamped to 0..1, so 1.5 draws a full bar.
		if (progress > 1) {
			progress = 1;
		}
		if (progress < 0) {
			progress = 0;
		}
		
		Vector3 theScale = transform.Find ("progress").transform.localScale;
		theScale.x = progress;
		transform.Find ("progress").transform.localScale = theScale;
	}
	
	public float getProgress ()
	{
		return transform.Find ("progress").transform.localScale.x;
	}
}
