/*
 * Loads an array of application entries from the bundled JSON key "structure.applications" on
 * start and hands out one at random.
 */
using QuaroRio.Application.Entities;
using QuaroRio.Misc;
using UnityEngine;
namespace QuaroRio.Application {
    public class ControllerApplications : Entity
    {
        protected ControllerApplications.Structure structure;

        protected override void OnStart()
        {
            base.OnStart();

            structure = Json.Get<ControllerApplications.Structure>("structure.applications");
        }

        /// <summary>
        /// Picks an index with Math.Random(0, Length - 1). OnStart must have filled structure
        /// first, otherwise structure is null.
        /// </summary>
        public virtual ControllerApplications.Structure.Application GetApplication()
        {
            return structure.applications[Math.Random(0, structure.applications.Length - 1)];
        }

        [System.Serializable]
        public class Structure
        {
            [System.Serializable]
            public class Application
            {
                public string id;
                public string name;
                public string bundle;
            }

            public Structure.Application[] applications;
        }
    }
}
