using System.Collections.Generic;

namespace QuaroRio.Application
{
	/// <summary>
	/// The challenge levels built by ControllerChallenge, one item per level.
	/// </summary>
	[System.Serializable]
	public class LevelData
	{
		public List<LevelItem> levels;
	}

	[System.Serializable]
	public class LevelItem
	{
		public List<LevelSegment> levelSegments;
	}

	/// <summary>
	/// Plate counts of one segment by difficulty; totalCount is their sum.
	/// </summary>
	[System.Serializable]
	public class LevelSegment
	{
		public int beginCount;
		public int easyCount;
		public int midCount;
		public int hardCount;
		public int superHardCount;
		public int totalCount;
	}
}
