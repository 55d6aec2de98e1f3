/// <summary>
/// The three handlers a system registers with SaveGameManager for its part of the save.
/// </summary>
public class RegisteredGameData
{
	public delegate void Load(System.IO.BinaryReader i_Input);
	public delegate void Save(System.IO.BinaryWriter i_Output);
	public delegate void Reset();

	public Load m_Load;
	public Save m_Save;
	public Reset m_Reset;

	public RegisteredGameData(Load i_Load, Save i_Save, Reset i_Reset)
	{
		m_Load = i_Load;
		m_Save = i_Save;
		m_Reset = i_Reset;
	}
}
