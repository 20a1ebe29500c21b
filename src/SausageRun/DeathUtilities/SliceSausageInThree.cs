/*
 * Splits a sausage body into three pieces on death: the original keeps the lower triangles, and
 * two clones of the model become the center and upper pieces. Before the mesh is split, the hinge
 * at the center cut is disabled and the center transform is hidden. Each clone is then trimmed to
 * its cut subtree, re-parented under it, scaled, given an impulse and torque, and has its
 * BodyPivot components killed. Triangle ranges are fixed at 0–200, 200–400 and 400–570, so the
 * source mesh needs at least 570 triangles.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SausageRun.DeathUtilities
{
    public static class SliceSausageInThree
    {
        /// <summary>
        /// threeSliceTransforms[0] is the center cut and [1] is the upper cut. Both clones are made
        /// before the center is deactivated, so they copy it while it is still active.
        /// </summary>
        public static void Perform(BodyType body, float scale)
        {
            Transform center_part = body.threeSliceTransforms[0];
            Transform upper_part = body.threeSliceTransforms[1];

            center_part.GetComponent<HingeJoint2D>().enabled = false;

            GameObject clone_center_part = CloneModel(body, "Center-Part");
            GameObject clone_upper_part = CloneModel(body, "Upper-Part");

            // Deactivates the pivots inside the original's center cut before hiding it.
            foreach(var item in center_part.GetComponentsInChildren<BodyPivot>())
            {
                item.deactivate();
            }
            center_part.gameObject.SetActiveCustom(false);


            // Each piece gets its own instantiated copy of the shared mesh, so assigning triangles
            // leaves the source mesh unchanged. The pieces differ only in their index lists.
            var mesh = body.renderer.sharedMesh;
            var mesh_lower = Object.Instantiate(mesh);
            mesh_lower.triangles = GenerateMeshIndices(mesh, 0, 200);

            var mesh_center = Object.Instantiate(mesh);
            mesh_center.triangles = GenerateMeshIndices(mesh, 200, 400);

            var mesh_upper = Object.Instantiate(mesh);
            mesh_upper.triangles = GenerateMeshIndices(mesh, 400, 570);

            body.renderer.sharedMesh = mesh_lower;

            HandleCenterPart(clone_center_part, mesh_center, body, center_part, scale);
            HandleUpperPart(clone_upper_part, mesh_upper, body, upper_part, scale);
        }

        /// <summary>
        /// Keeps active only the animators whose name contains "head" or "hat", including inactive
        /// ones in the search, then assigns the upper mesh. The clone's counterpart of the upper
        /// cut is moved up to the clone's parent, and the clone is placed beneath it, so the cut
        /// object becomes the root that carries the physics.
        /// </summary>
        static void HandleUpperPart(GameObject part_entity, Mesh part_mesh, BodyType body, Transform cut_root, float scale)
        {
            var animators = part_entity.GetComponentsInChildren<Animator>(true).ToList();
            foreach (var animator in animators)
            {
                var lower = animator.name.ToLower();
                var active = lower.Contains("head") || lower.Contains("hat");

                animator.gameObject.SetActiveCustom(active);
            }


            var renderer = part_entity.GetComponentInChildren<SkinnedMeshRenderer>();
            renderer.sharedMesh = part_mesh;

            var part_to_keep = body.findGameObjectIn(cut_root.name, part_entity);
            body.removeStuffFromAllButChild(part_entity, part_to_keep);
            part_to_keep.transform.parent = part_entity.transform.parent;
            part_entity.transform.parent = part_to_keep.transform;

            body.choppedPart.Add(part_to_keep);

            part_to_keep.transform.localScale = Vector3.one * scale;

            
            var physic = part_to_keep.GetComponent<Rigidbody2D>();
            // Adds a Rigidbody2D when the kept part has none.
            if (physic == null) physic = part_to_keep.AddComponent<Rigidbody2D>();
            // Applies an impulse of magnitude 1 along up rotated 30 degrees clockwise about Z,
            // giving roughly (0.5, 0.87). AddTorque(-1) then adds a clockwise spin.
            physic.AddForce(Quaternion.AngleAxis(-30,Vector3.forward)*Vector2.up * 1, ForceMode2D.Impulse);

            physic.AddTorque(-1, ForceMode2D.Impulse);
            foreach (var item in part_to_keep.GetComponentsInChildren<BodyPivot>())
            {
                item.kill();
            }
        }


        /// <summary>
        /// Follows the same steps as HandleUpperPart, but keeps active only the animators whose
        /// name contains "belt" or "arms".
        /// </summary>
        static void HandleCenterPart(GameObject part_entity, Mesh part_mesh, BodyType body, Transform cut_root, float scale)
        {
            var animators = part_entity.GetComponentsInChildren<Animator>(true).ToList();
            foreach (var animator in animators)
            {
                var lower = animator.name.ToLower();
                var active = lower.Contains("belt") || lower.Contains("arms");

                animator.gameObject.SetActiveCustom(active);
            }


            var renderer = part_entity.GetComponentInChildren<SkinnedMeshRenderer>();
            renderer.sharedMesh = part_mesh;

            var part_to_keep = body.findGameObjectIn(cut_root.name, part_entity);
            body.removeStuffFromAllButChild(part_entity, part_to_keep);
            part_to_keep.transform.parent = part_entity.transform.parent;
            part_entity.transform.parent = part_to_keep.transform;

            body.choppedPart.Add(part_to_keep);

            part_to_keep.transform.localScale = Vector3.one * scale;

            var physic = part_to_keep.GetComponent<Rigidbody2D>();
            if (physic == null) physic = part_entity.AddComponent<Rigidbody2D>();
            physic.AddForce(Quaternion.AngleAxis(-30,Vector3.forward)*Vector2.up * 1, ForceMode2D.Impulse);

            physic.AddTorque(-1, ForceMode2D.Impulse);
            foreach (var item in part_to_keep.GetComponentsInChildren<BodyPivot>())
            {
                item.kill();
            }
        }

        /// <summary>
        /// Triangle n starts at index 3n, so the end-exclusive triangle range becomes an index
        /// range. Example: 200 to 400 copies indices 600 through 1199, which is 200 triangles. The
        /// method throws if the mesh has fewer than end_triangle triangles.
        /// </summary>
        static int[] GenerateMeshIndices(Mesh mesh, int start_triangle, int end_triangle)
        {
            var indices = new List<int>();
            int start = start_triangle * 3;
            int end = end_triangle * 3;
            var triangles = mesh.triangles;

            for (int i = start; i < end; i += 3)
            {
                indices.Add(triangles[i]);
                indices.Add(triangles[i + 1]);
                indices.Add(triangles[i + 2]);
            }
            return indices.ToArray();
        }

        /// <summary>
        /// Instantiates the model at its world position and rotation with no parent, then renames
        /// the clone.
        /// </summary>
        static GameObject CloneModel(BodyType body, string name)
        {
            GameObject model = body.model;
            Vector3 position = model.transform.position;
            Quaternion rotation = model.transform.rotation;

            GameObject clone = Object.Instantiate(model, position, rotation);
            clone.name = name;

            return clone;
        }
    }
}
