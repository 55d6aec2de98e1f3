using UnityEngine;
using DRAVATRO_StateMachine;

namespace DaltaZo
{
	/// <summary>
	/// Base of every window and popup that WindowsManager pushes.
	/// </summary>
	public class Window : MonoBehaviour
	{
		protected StateMachine m_SM;

		protected virtual void Awake()
		{
			m_SM = new StateMachine();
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
			return 0;
		}

		public void CloseWindow(bool i_FadeOut = true)
		{
		}
	}
}
