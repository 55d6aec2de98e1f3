using System.Collections.Generic;

namespace DRAVATRO_StateMachine
{
	/// <summary>
	/// States are ints. Each state holds callbacks per CallbackType. SetState runs the old state's
	/// UNLOAD callbacks, then makes the new state current and runs its LOAD callbacks (also when the
	/// new state is the current one). CurrentState is -1 until the first SetState.
	/// </summary>
	public class StateMachine
	{
		public enum CallbackType
		{
			LOAD,
			UNLOAD,
			UPDATE,
			FIXED_UPDATE,
		};

		public delegate void StateCallback();

		private Dictionary<int, StateCallback[]> m_States = new Dictionary<int, StateCallback[]>();
		private int m_CurrentState = -1;

		public int CurrentState
		{
			get { return m_CurrentState; }
		}

		public void AddState(int i_State)
		{
			if( !m_States.ContainsKey( i_State ) )
			{
				m_States.Add( i_State, new StateCallback[4] );
			}
		}

		public void AddCallback(int i_State, CallbackType i_Type, StateCallback i_Callback)
		{
			AddState( i_State );
			m_States[i_State][(int)i_Type] += i_Callback;
		}

		public void SetState(int i_State)
		{
			Run( m_CurrentState, CallbackType.UNLOAD );
			m_CurrentState = i_State;
			Run( i_State, CallbackType.LOAD );
		}

		public void OnUpdate()
		{
			Run( m_CurrentState, CallbackType.UPDATE );
		}

		public void OnFixedUpdate()
		{
			Run( m_CurrentState, CallbackType.FIXED_UPDATE );
		}

		public void OnLateUpdate()
		{
			// No state registers late-update callbacks.
		}

		private void Run(int i_State, CallbackType i_Type)
		{
			StateCallback[] callbacks;
			if( m_States.TryGetValue( i_State, out callbacks ) && callbacks[(int)i_Type] != null )
			{
				callbacks[(int)i_Type]();
			}
		}
	}
}
