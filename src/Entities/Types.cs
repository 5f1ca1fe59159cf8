namespace QuaroRio.Application.Entities
{
	/// <summary>
	/// NONE plays the level by its plate count; ENDLESS is set once the finish arch is hit.
	/// </summary>
	public enum GameMode
	{
		NONE,
		ENDLESS
	}

	/// <summary>
	/// TRACK for a plate inside a level, END_GAME for the plate that ends it.
	/// </summary>
	public enum PlateType
	{
		TRACK,
		END_GAME
	}
}
