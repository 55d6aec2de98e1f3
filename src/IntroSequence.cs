using UnityEngine;

public class IntroSequence : MonoBehaviour
{
	
	private Animator m_Animator;

	/// <summary>
	/// Invoked by name when the sequence ends, and stops the intro through OptionsManager.
	/// </summary>
	public void OnSequenceOver()
	{
		Singleton<OptionsManager>.Instance.StopIntroSequence ();
	}

	// Use this for initialization
	void Start ()
	{
		m_Animator = gameObject.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

}
