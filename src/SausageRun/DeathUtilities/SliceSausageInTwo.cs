/*
 * Splits a sausage body in two on death by a vertex-index threshold. Triangles whose first vertex
 * index exceeds the type's cut index go to a cloned upper piece, and the rest stay on the
 * original. The clone is trimmed to the subtree under the cut transform, re-parented, scaled and
 * pushed away with an impulse and torque. Nothing happens when the model is inactive in the
 * hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SausageRun.DeathUtilities
{
    public static class SliceSausageInTwo
    {

        public static void Perform(BodyType body, float scale)
        {

            var type = body.type;
            var model = body.model;
            var cut_transform = body.cutTransform;

            if (model.activeInHierarchy)
            {
                // The threshold is 163 for Smoked and 130 for every other type, including types
                // that have no case.
                int cut_index = 130;

                switch (type)
                {
                    case SausageType.Smoked:
                        cut_index = 163;
                        break;
                    case SausageType.Weisswurst:
                        cut_index = 130;
                        break;
                    case SausageType.Blutwurst:
                        cut_index = 130;
                        break;

                }


                // The clone is made after the hinge is disabled but before the cut part is hidden,
                // so it copies the cut subtree while that subtree is still active.
                cut_transform.GetComponent<HingeJoint2D>().enabled = false;
                GameObject clone_shadow = GameObject.Instantiate(model, model.transform.position, model.transform.rotation);
                
                foreach(var item in cut_transform.GetComponentsInChildren<BodyPivot>()){
                    item.deactivate();
                }
                cut_transform.gameObject.SetActiveCustom(false);

                Mesh base_mesh = body.renderer.sharedMesh;

                Mesh mesh_to_cut_low = GameObject.Instantiate(base_mesh);
                Mesh mesh_to_cut_up = GameObject.Instantiate(base_mesh);

                var triangles = base_mesh.triangles;

                List<int> low = new List<int>();
                List<int> up = new List<int>();

                // Only the first vertex of each triangle decides its side. Example: with a cut of
                // 130, the triangle (131, 129, 128) goes up and (130, 131, 132) stays low.
                for (int i = 0; i < triangles.Length; i+=3)
                {
                    if (triangles[i] > cut_index)
                    {
                        up.Add(triangles[i]);
                        up.Add(triangles[i+1]);
                        up.Add(triangles[i+2]);

                    }
                    else
                    {
                        low.Add(triangles[i]);
                        low.Add(triangles[i+1]);
                        low.Add(triangles[i+2]);

                    }
                }
                mesh_to_cut_low.triangles = low.ToArray();
                mesh_to_cut_up.triangles = up.ToArray();
                body.renderer.sharedMesh = mesh_to_cut_low;

                SkinnedMeshRenderer clone_renderer = clone_shadow.GetComponentInChildren<SkinnedMeshRenderer>();
                clone_renderer.sharedMesh = mesh_to_cut_up;


                GameObject part_to_keep = body.findGameObjectIn(cut_transform.name, clone_shadow);
                body.removeStuffFromAllButChild(clone_shadow, part_to_keep);
                part_to_keep.transform.parent = clone_shadow.transform.parent;
                clone_shadow.transform.parent = part_to_keep.transform;
                body.choppedPart.Add(part_to_keep);

                part_to_keep.transform.localScale = Vector3.one * scale;

                // The kept part must already carry a Rigidbody2D, because none is added here.
                Rigidbody2D part_rg = part_to_keep.GetComponent<Rigidbody2D>();
                part_rg.AddForce(Quaternion.AngleAxis(-30,Vector3.forward)*Vector2.up * 1, ForceMode2D.Impulse);

                part_rg.AddTorque(-1, ForceMode2D.Impulse);
                foreach(var item in part_to_keep.GetComponentsInChildren<BodyPivot>()){
                    item.kill();
                }
            }
        }
    }
}
