/*
 * Jitters a transform around the position it had when shake was called, then snaps it back once
 * the countdown runs out.
 */
using UnityEngine;
using System;


public class Shake : MonoBehaviour
{
	public Transform m_transform;
	private float shakeAmount = 0.1f;
	private float shakeDuration, decreaseFactor = 1.0f;
	private Vector3 beginPos;
	private bool isShaking;
	
	
	void Awake()
	{
		if (m_transform == null) {
			m_transform = GetComponent(typeof(Transform)) as Transform;
		}
	}
	
	void OnEnable()
	{
		beginPos = m_transform.localPosition;
	}
	
	void Update()
	{
		if (shakeDuration > 0 && isShaking)
		{
			// Each frame picks a fresh random offset within a sphere of radius shakeAmount around
			// beginPos, so the motion does not drift.
			m_transform.localPosition = beginPos + UnityEngine.Random.insideUnitSphere * shakeAmount;
			shakeDuration -= Time.deltaTime * decreaseFactor;
		} else if (shakeDuration <= 0 && isShaking) {
            isShaking = false;
			shakeDuration = 0f;
			m_transform.localPosition = beginPos;
		}
	}
	
	public void shake(float time, float shakeAmount)
	{
		isShaking = true;
		beginPos = m_transform.localPosition;
		shakeDuration = time;
		this.shakeAmount = shakeAmount;
	}
}
