namespace RenneVan
{
	public class AudioEventBase
	{
		public void SetPitch(float i_Pitch)
		{
		}

		public void Mute(bool i_Mute)
		{
		}
	}
}
