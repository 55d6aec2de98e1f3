using UnityEngine;
using DRAVATRO_StateMachine;

namespace DaltaZo
{
	/// <summary>
	/// Base of every window and popup that WindowsManager pushes. m_SM runs its life: it fades in
	/// (STATE_FADE_IN) for m_FadeTime of unscaled time, so a paused game still shows it, then calls
	/// OnFadeInComplete (STATE_SHOWN). Closing (STATE_FADE_OUT = 3) calls FadeOut, waits m_FadeTime,
	/// then STATE_CLOSED calls OnFadeOutComplete and destroys the object.
	/// </summary>
	public class Window : MonoBehaviour
	{
		protected const int STATE_FADE_IN = 1;
		protected const int STATE_SHOWN = 2;
		protected const int STATE_FADE_OUT = 3;
		protected const int STATE_CLOSED = 4;

		public float m_FadeTime = 0.25f;

		protected StateMachine m_SM;

		// Set by WindowsManager when it pushes the window.
		internal WindowID.ID m_ID;
		internal int m_Index;
		internal string m_Layer = "Windows";
		internal int m_DisplayIndex;

		float m_FadeTimer;
		bool m_Closing;

		/// <summary>
		/// False once closing started: WindowsManager no longer lists the window.
		/// </summary>
		internal bool IsOpen
		{
			get { return !m_Closing && this != null; }
		}

		protected virtual void Awake()
		{
			m_SM = new StateMachine();
			m_SM.AddCallback( STATE_FADE_IN, StateMachine.CallbackType.LOAD, OnFadeInEnter );
			m_SM.AddCallback( STATE_FADE_IN, StateMachine.CallbackType.UPDATE, OnFadeInUpdate );
			m_SM.AddCallback( STATE_SHOWN, StateMachine.CallbackType.LOAD, OnFadeInComplete );
			m_SM.AddCallback( STATE_FADE_OUT, StateMachine.CallbackType.LOAD, OnFadeOutEnter );
			m_SM.AddCallback( STATE_FADE_OUT, StateMachine.CallbackType.UPDATE, OnFadeOutUpdate );
			m_SM.AddCallback( STATE_CLOSED, StateMachine.CallbackType.LOAD, OnClosedEnter );
			m_SM.SetState( STATE_FADE_IN );
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
			m_SM.OnUpdate();
		}

		protected virtual void OnDestroy()
		{
		}

		void OnFadeInEnter()
		{
			m_FadeTimer = 0f;
		}

		void OnFadeInUpdate()
		{
			m_FadeTimer += Time.unscaledDeltaTime;
			if( m_FadeTimer >= m_FadeTime )
			{
				m_SM.SetState( STATE_SHOWN );
			}
		}

		void OnFadeOutEnter()
		{
			// A second close request while fading out does not restart the fade.
			if( m_Closing )
			{
				return;
			}
			m_Closing = true;
			m_FadeTimer = 0f;
			FadeOut();
		}

		void OnFadeOutUpdate()
		{
			m_FadeTimer += Time.unscaledDeltaTime;
			if( m_FadeTimer >= m_FadeTime )
			{
				m_SM.SetState( STATE_CLOSED );
			}
		}

		void OnClosedEnter()
		{
			m_Closing = true;
			OnFadeOutComplete();
			Destroy( gameObject );
		}

		/// <summary>
		/// Called when the fade out starts.
		/// </summary>
		public virtual void FadeOut()
		{
		}

		public virtual void OnFadeOutComplete()
		{
		}

		public virtual void OnFadeInComplete()
		{
		}

		/// <summary>
		/// True when the window handled the back button.
		/// </summary>
		public virtual bool OnBackButton()
		{
			return false;
		}

		public void SetState(int i_State)
		{
			m_SM.SetState( i_State );
		}

		public int GetDisplayIndex()
		{
			return m_DisplayIndex;
		}

		/// <summary>
		/// With i_FadeOut the window fades out first; without, it goes at once (destroyed at the end
		/// of this frame).
		/// </summary>
		public void CloseWindow(bool i_FadeOut = true)
		{
			if( m_SM == null )
			{
				// Never woke (pushed inactive): nothing to fade.
				m_Closing = true;
				Destroy( gameObject );
			}
			else if( !i_FadeOut && m_SM.CurrentState != STATE_CLOSED )
			{
				m_SM.SetState( STATE_CLOSED );
			}
			else if( i_FadeOut && !m_Closing )
			{
				m_SM.SetState( STATE_FADE_OUT );
			}
		}

		/// <summary>
		/// Fades the window in again (WindowsManager.PushToFront); not while it closes.
		/// </summary>
		internal void ShowAgain()
		{
			if( !m_Closing )
			{
				m_SM.SetState( STATE_FADE_IN );
			}
		}
	}
}
