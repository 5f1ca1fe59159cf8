using System.Collections.Generic;
using UnityEngine;

namespace QuaroRio
{
    /// <summary>Copies of one prefab; a destroyed copy is used again before a new one is made.</summary>
    [System.Serializable]
    public class Pool
    {
        public Node prefab;
        /// <summary>The copies made so far (null before the first Create).</summary>
        [System.NonSerialized] public List<Node> instances;

        public Node Create()
        {
            instances ??= new List<Node>();
            Node node = null;
            foreach (var n in instances)
                if (n && !n.states.create) { node = n; break; }
            if (node == null)
            {
                node = Object.Instantiate(prefab);
                instances.Add(node);
            }
            return node.Create(true);
        }
    }

    /// <summary>A group of pools, such as the plate kinds of one skin.</summary>
    [System.Serializable]
    public class Pools
    {
        public List<Pool> pools;

        /// <summary>The pool at i, kept inside the list.</summary>
        public Pool GetPool(int i)
        {
            return pools[Math.Range(i, 0, pools.Count - 1)];
        }

        /// <summary>Any pool from index from to the last.</summary>
        public Pool GetRandomPool(int from)
        {
            return GetRandomPool(from, pools.Count - 1);
        }

        /// <summary>Any pool from index from to index to (inclusive), to kept inside the list.</summary>
        public Pool GetRandomPool(int from, int to)
        {
            to = Mathf.Min(to, pools.Count - 1);
            return pools[Math.Range(Math.Random(from, to), 0, pools.Count - 1)];
        }
    }
}
