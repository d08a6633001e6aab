/*
 * Switches a trail from one main particle tail to a pair of side tails for a limited time.
 * SetDouble flips the state and the emitters, and Update counts the remaining time down and goes
 * back to the main tail once it runs out.
 */
using UnityEngine;

public class TailController : MonoBehaviour {

	public bool bDouble;

	[Header("Tails")]
	public ParticleSystem mainTail;
	public ParticleSystem leftDTail;
	public ParticleSystem rightDTail;

	public float doubleTailTime = 10f;
	float doubleTime;

	void Start () {
		doubleTime = doubleTailTime;
	}

	void Update () {
		TailManage();
	}

	public void OnDoublePickup()
	{
		SetDouble(true);
	}

	public void SetDouble(bool val)
	{
		// Calls that do not change the state are ignored, so a second pickup while doubled does
		// not restart the timer.
		if(val != bDouble)
		{
			bDouble = val;
			if(bDouble){
				doubleTime = doubleTailTime;
				ActivateDouble();
			}
			else
			{
				ActivateMainTail();
			}
		}
	}
	/// <summary>
	/// Same as SetDouble(bool), but with a duration chosen by the caller instead of doubleTailTime.
	/// </summary>
	public void SetDouble(bool val, float time)
	{
		if(val != bDouble)
		{
			bDouble = val;
			if(bDouble){
				doubleTime = time;
				ActivateDouble();
			}
			else
			{
				ActivateMainTail();
			}
		}
	}

	void TailManage()
	{
		if(bDouble)
		{
			// Counts down by the frame's time and reverts once the remaining time drops below zero.
			doubleTime -= Time.deltaTime;
			if(doubleTime < 0)
			{
				SetDouble(false);
			}
		}
	}


	void ActivateDouble()
	{
		ParticleSystem.EmissionModule mainE = mainTail.emission;
		mainE.enabled = false;
		ParticleSystem.EmissionModule leftE = leftDTail.emission;
		leftE.enabled = true;
		ParticleSystem.EmissionModule rightE = rightDTail.emission;
		rightE.enabled = true;
	}

	void ActivateMainTail()
	{
		ParticleSystem.EmissionModule leftE = leftDTail.emission;
		leftE.enabled = false;
		ParticleSystem.EmissionModule rightE = rightDTail.emission;
		rightE.enabled = false;
		ParticleSystem.EmissionModule mainE = mainTail.emission;
		mainE.enabled = true;
	}

}
