/*
 * Animates a Text label's number toward a target value with arctangent easing over wall-clock
 * time. InitValues binds the label and shows the value at rest. RefreshValue sets a new target and
 * computes the duration and how steep the curve is. Update then eases the value each frame and
 * snaps to the target once the duration has passed. When the value settles after a refresh, it
 * calls the callback once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;



public class TextUpdater : MonoBehaviour
{
    public delegate void Callback();
    
    Callback        m_Callback;
    Text            m_ValueLabel;

    bool            m_UpdatingValue;
    
    ulong           m_GotoValue;
    ulong           m_StartingValue;
    ulong           m_Gain;
    ulong           m_CurrentValue;

	DateTime		m_StartingTime;
	double 			m_RequiredTime;
	double			m_ATanValue;
    double          m_ATanAtRequiredTime;

    
    // Minimum animation time.
    float           m_MinAnimTime = 1.0f;

    // Maximum animation time.
    float           m_MaxAnimTime = 3.0f;

    // Scale for converting number of gained gems into the animation time.
    float           m_ScaleAnimTime = 8.0f;
    float           m_EquationPower = 2.0f;
    float           m_EquationExponent = 6.0f;

    // Property for getting the current value.
    public ulong CurrentValue
    {
        get { return m_CurrentValue; }
    }

    public void        SetupSpeed( float min, float max, float scale )
    {
        m_MinAnimTime = min;
        m_MaxAnimTime = max;
        m_ScaleAnimTime = scale;
    }
	
    // Initializes the script.
    public void         InitValues( Callback callback, ulong currentValue )
    {
        m_Callback = callback;

        m_ValueLabel = GetComponent<Text>();
        m_CurrentValue = currentValue;

        m_GotoValue = m_CurrentValue;
        UpdateCurrentValue();       
    }
	
	// Update is called once per frame.
    void        Update ()
    {
        if ( m_GotoValue != m_CurrentValue )
        {
            int GrowingValue = 1;
            if(m_GotoValue < m_StartingValue)
            {
                GrowingValue = -1;
            }

			// Uses wall-clock time, so the animation keeps the same pace when Time.timeScale is
			// slowed or zero.
			double ElapsedTime = (float)((DateTime.Now - m_StartingTime ).TotalMilliseconds / 1000.0);
				
			// Arctangent easing, fast first then slowing. Dividing by m_ATanAtRequiredTime makes the value
			// reach the full gain at m_RequiredTime.
			m_CurrentValue = (ulong)((GrowingValue * (float)m_Gain * Mathf.Atan((float)(ElapsedTime * m_ATanValue))) / m_ATanAtRequiredTime + m_StartingValue);
			
			// Snapping to the exact target means float rounding in the easing cannot leave the
			// label short.
			if(ElapsedTime >= m_RequiredTime)
            {
                m_CurrentValue = m_GotoValue;
            }

			UpdateCurrentValue();
        }
        else
        {
            // m_UpdatingValue makes the callback fire once per refresh. InitValues never sets it,
            // so initializing alone fires nothing.
            if( m_UpdatingValue == true )
            {
                m_UpdatingValue = false;
                
                if( m_Callback != null )
                    m_Callback();
            }    
        } 
    }

    // Updates the current value.
    void UpdateCurrentValue()
    {
        if ( m_ValueLabel != null )
        {
            // Groups thousands with separators, and the final 0 makes zero print as "0" rather
            // than empty.
            m_ValueLabel.text = m_CurrentValue.ToString("###,###,###,###,###,##0");
        }
    }

    // Refreshes the value.
    public void RefreshValue(ulong i_Value)
    {
        m_GotoValue = i_Value;
        m_StartingValue = m_CurrentValue;

		CalculateTime();

		int Absolut = Mathf.Abs((int)(m_GotoValue - m_StartingValue));

		// Steepness grows with the size of the change. A change of 1000 gives Log10 of 3 and 2^3 =
		// 8. The exponent is capped at 6, so the steepness is at most 64.
		m_ATanValue = Mathf.Pow(m_EquationPower,Mathf.Min(m_EquationExponent,Mathf.Log10((float)(Absolut)))) ;
		m_ATanAtRequiredTime = Mathf.Atan((float)(m_RequiredTime * m_ATanValue));

        if ( m_GotoValue > m_CurrentValue )
        {
            m_UpdatingValue = true;
        }
        else 
        if ( m_CurrentValue > m_GotoValue )
        {
            m_UpdatingValue = true;
        }
    }

	/// <summary>
	/// Calculates the time to update the label - reference is in real time
	/// </summary>
	void	CalculateTime()
	{
		m_StartingTime = DateTime.Now;

		if( m_GotoValue >= m_StartingValue )
		{
			m_Gain = m_GotoValue-m_StartingValue;
		}
		else 
		{
			m_Gain = m_StartingValue - m_GotoValue;
		}
		
		// With the defaults (1, 3, 8): a gain of 800 from 100 gives a ratio of 8 and log ratio 1,
		// so 3s. A gain of 100 from 800 gives log ratio -1, so 1s. A gain equal to the start gives
		// 2s. A start of 0 divides by 1.
		m_RequiredTime = m_MinAnimTime + 
			             (m_MaxAnimTime - m_MinAnimTime) * Mathf.Clamp01(
				                                                          0.5f * Mathf.Log(((float)m_Gain) / Mathf.Max(1,((float)m_StartingValue))) / 
				                                                          Mathf.Log(m_ScaleAnimTime) + 0.5f);
	}	
}
