using System.Collections.Generic;
using QuaroRio.Application.Entities;

namespace QuaroRio.Application
{
	/// <summary>
	/// The pools of plates and effects, one SkinPool per skin.
	/// </summary>
	public class Elements : Entity
	{
		[System.Serializable]
		public class SkinPool
		{
			public Pools plateBegin;
			public Pools plateEasy;
			public Pools plateMid;
			public Pools plateHard;
			public Pools plateFinish;
			public Pools archBrokenPool;
			public Pool characterDecoration1;
			public Pool characterDecoration2;
			public Pool characterDecoration3;
		}

		public SkinPool[] skinPool;

		/// <summary>
		/// Every element made from the pools that is created now.
		/// </summary>
		protected List<Node> GetCreated()
		{
			var pools = new List<Pool>();
			foreach (var skin in skinPool)
			{
				foreach (var group in new[] { skin.plateBegin, skin.plateEasy, skin.plateMid, skin.plateHard, skin.plateFinish, skin.archBrokenPool })
				{
					if (group != null && group.pools != null) pools.AddRange(group.pools);
				}
				pools.Add(skin.characterDecoration1);
				pools.Add(skin.characterDecoration2);
				pools.Add(skin.characterDecoration3);
			}
			var nodes = new List<Node>();
			foreach (var pool in pools)
			{
				if (pool == null || pool.instances == null) continue;
				foreach (var node in pool.instances)
				{
					if (node && node.states.create) nodes.Add(node);
				}
			}
			return nodes;
		}

		/// <summary>
		/// Sends every created element back to its pool.
		/// </summary>
		public virtual void Clear()
		{
			foreach (var node in GetCreated()) node.Destroy(true);
		}

		public override void Pause()
		{
			base.Pause();
			foreach (var node in GetCreated()) node.Pause();
		}

		public override void Resume()
		{
			base.Resume();
			foreach (var node in GetCreated()) node.Resume();
		}
	}
}
