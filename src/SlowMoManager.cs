using System.Collections;
using UnityEngine;

/// <summary>
/// This class is used to slow down / speed up the timescale of the game. Just need to call the public functions to start/stop 
/// the slow motion effect. The data container : SloMoData fully describe how to execute the slowmotion. 
/// 	- Scale : time scale the game will turn to
/// 	- IntroTime : time to approach the Scale value
///		- Time : time the Scale value will be active for
///		- OutroTime : time to come back to normal timescale
///		-Delay : number of secondes before starting the slowmotion
/// </summary>
public class SlowMoManager : Singleton<SlowMoManager> 
{

	/// <summary>
	/// Serialized so each preset below can be tuned in the Inspector.
	/// </summary>
	[System.Serializable]
	public class SlowMoData 
	{
		/// <summary>
		/// A value of 0 holds the slow motion until StopSloMo is called.
		/// </summary>
		[Range(0, 60)]
		public float m_Time;
		[Range(0, 10)]
		public float m_Delay = 0;
		[Range(0, 1)]
		public float m_Scale = 0.085f;
		[Range(0, 10)]
		public float m_IntroTime = 0.2f;
		[Range(0, 10)]
		public float m_OutroTime = 0.4f;

		public void Set(float i_Scale, float i_IntroTime, float i_Time, float i_OutroTime, float i_Delay)
		{
			m_Scale = i_Scale;
			m_IntroTime = i_IntroTime;
			m_Time = i_Time;
			m_OutroTime = i_OutroTime;
			m_Delay = i_Delay;
		}
	}

	public SlowMoData m_BowData;
	public SlowMoData m_DeathData;
	public SlowMoData m_DeathBySpikeData;

	private SlowMoData m_SlowMoData = null;
		
	private float m_DefaultFixedDeltaTime;
	private bool m_Stop = false;	
	private bool m_IsActive = false;
	public bool IsActive
	{
		get { return m_IsActive; }
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		StopAllCoroutines();

		// Restores normal speed if the manager is destroyed mid effect, so the slowed timescale
		// and physics step do not outlive it.
		Time.timeScale = 1;	
		if(m_IsActive)
			Time.fixedDeltaTime = m_DefaultFixedDeltaTime;
	}

	// Use this for initialization
	private void Start () 
	{
		m_DefaultFixedDeltaTime = Time.fixedDeltaTime;
	}

	// Update is called once per frame
	private void Update () 
	{
	}



	/// <summary>
	/// Stops the slow mo currently running
	/// </summary>
	/// <param name="i_WithOutro">If set to <c>true</c> then outro is happening</param>
	public void StopSloMo(bool i_WithOutro = true)
	{
		if(m_IsActive == true)
		{
			if(i_WithOutro == true)
				m_Stop = true;
			else
			{
				// Stopping by name works only because the coroutine is always started by its
				// string name.
				StopCoroutine( "SloMoCoroutine" );
				// A slow motion still waiting on its delay would otherwise start later.
				CancelInvoke( "StartSlowMoDelayed" );

				Time.timeScale = 1;
				Time.fixedDeltaTime = m_DefaultFixedDeltaTime;
				m_IsActive = false;
			}
		}

	}

	/// <summary>
	/// Starts the slow mo after the delay
	/// </summary>
	private void	StartSlowMoDelayed()
	{
		StartCoroutine("SloMoCoroutine");
	}

	/// <summary>
	/// Start A SlowMO using the specified parameters
	/// </summary>
	public bool StartSloMo( SlowMoData i_Data )
	{
		//If slowmo is running, do not start a new one don't process input until it is done...
		if(m_IsActive == true)
			return false;

		m_SlowMoData = i_Data;

		if(m_SlowMoData.m_Delay > 0)
		{
			m_Stop = false;
			// Set before the delay so a second StartSloMo during the wait is rejected.
			m_IsActive = true; //Flags the system with the Delay
			Invoke("StartSlowMoDelayed", m_SlowMoData.m_Delay);
		}
		else
			StartCoroutine( "SloMoCoroutine" );

		return true;
	}
	


		
	/// <summary>
	/// Using the Parameters we start the Slowmo : it eases into the scale, holds it, then eases back
	/// to the normal timescale. The fixed delta time follows the timescale.
	/// </summary>
	/// <returns>The slo mo coroutine.</returns>
	private IEnumerator	SloMoCoroutine()
	{
		// Cleared here so a stop requested during the delay is dropped.
		m_Stop = false;
		m_IsActive = true;

		float time = 0;
		// Eases from the current timescale, not from 1.
		float timeScaleFrom = Time.timeScale;

		while(time < m_SlowMoData.m_IntroTime)
		{
			if(GameplayManager.Instance.IsPause == false)
			{
				Time.timeScale = Mathf.Lerp(timeScaleFrom, m_SlowMoData.m_Scale, time / m_SlowMoData.m_IntroTime);
				
				// Physics steps shrink with the timescale. With a 0.02 default and scale 0.085,
				// each step is 0.0017.
				Time.fixedDeltaTime =  Time.timeScale * m_DefaultFixedDeltaTime;
				
				// Advances a fixed amount per unpaused frame, not by elapsed time. An IntroTime of
				// 0.2 with a 0.02 default takes 10 frames.
				time += m_DefaultFixedDeltaTime;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		// Snaps to the exact scale, since the last lerp fraction stays below 1.
		Time.timeScale = m_SlowMoData.m_Scale;
		Time.fixedDeltaTime =  Time.timeScale * m_DefaultFixedDeltaTime;

		//Case time time == 0 it is means that slowmo is with inifinite time - ssowmo has to be stopped...
		if(m_SlowMoData.m_Time > 0)
		{
			time = 0;
			while(time < m_SlowMoData.m_Time)
			{
				//Paused : want to make it possible to pause slowmo
				if(GameplayManager.Instance.IsPause == false)
				{
					// A stop request is only seen while the game is not paused.
					if(m_Stop == true)
						break;
					
					time += m_DefaultFixedDeltaTime;
				}
				
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			//Wait for end
			while(m_Stop == false)
				yield return new WaitForEndOfFrame();
		}

		time = 0;

		// Eases back from whatever scale was reached, even if the hold was cut short.
		timeScaleFrom = Time.timeScale;
		
		while(time < m_SlowMoData.m_OutroTime)
		{
			if(GameplayManager.Instance.IsPause == false)
			{
				Time.timeScale = Mathf.Lerp(timeScaleFrom, 1, time / m_SlowMoData.m_OutroTime);
				
				Time.fixedDeltaTime =  Time.timeScale * m_DefaultFixedDeltaTime;
				
				time += m_DefaultFixedDeltaTime;
			}
			yield return new WaitForEndOfFrame();
		}

		Time.timeScale = 1;
		Time.fixedDeltaTime = m_DefaultFixedDeltaTime;
		//Just Flag the SlowMo is not running anymore
		m_IsActive = false;
	}
}
