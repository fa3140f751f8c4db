namespace Services
{
	/// <summary>
	/// A part of the game that Env starts up, updates each frame and shuts down.
	/// </summary>
	public class Service
	{
		public virtual void StartUp()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void ShutDown()
		{
		}
	}
}
