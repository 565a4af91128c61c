using UnityEngine;

namespace Scripts.Core.Resource
{
    /// <summary>
    /// A prefab under Resources, named by its path.
    /// </summary>
    public class ResLoad
    {
        private readonly string _path;

        private ResLoad(string path)
        {
            _path = path;
        }

        public static ResLoad Get(string path, ResideType reside = ResideType.None, int version = 0)
        {
            return new ResLoad(path);
        }

        /// <summary>
        /// A new instance of the prefab on every call.
        /// </summary>
        public GameObject GetGameObject()
        {
            return Object.Instantiate(Resources.Load<GameObject>(_path));
        }
    }
}
