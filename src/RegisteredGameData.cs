/// <summary>
/// The three handlers a system registers with SaveGameManager for its part of the save.
/// </summary>
public class RegisteredGameData
{
	public delegate void Load(System.IO.BinaryReader i_Input);
	public delegate void Save(System.IO.BinaryWriter i_Output);
	public delegate void Reset();
}
