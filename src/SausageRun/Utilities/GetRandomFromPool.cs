/*
 * Activates the first inactive obstacle in the pool at the given position and returns it, or
 * returns null when every entry is active.
 */
using UnityEngine;

namespace SausageRun.Utilities
{
    public static class GetRandomFromPool
    {
        public static ObstacleParent Perform(ObstacleParent[] pool, Vector3 position, bool retain_y = true)
        {
            for (int i = 0; i < pool.Length; ++i)
            {
                if (pool[i].gameObject.activeInHierarchy)
                {
                    continue;
                }

                // When retain_y is false, x comes from position, y stays the obstacle's own and z
                // becomes 0.
                var new_position = retain_y
                    ? position
                    : new Vector3(position.x, pool[i].transform.position.y);

                pool[i].transform.position = new_position;
                pool[i].gameObject.SetActiveCustom(true);

                return pool[i];
            }

            return null;
        }
    }
}
