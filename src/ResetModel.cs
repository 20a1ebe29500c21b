/*
 * Snapshots, in Awake, the active flag and local position, rotation and scale of this object and
 * every descendant (inactive ones included), plus each descendant SpriteRenderer's color and
 * sprite. OnDisable writes them all back, so the model returns to the state it had at Awake. The
 * value arrays run parallel to the two component arrays and share their indices.
 */
using UnityEngine;

public class ResetModel : MonoBehaviour
{
    Transform[] childTransforms;
    bool[] activeState;
    Vector3[] position;
    Quaternion[] rotation;
    Vector3[] scale;

    SpriteRenderer[] spriteRendererList;
    Color[] color;
    Sprite[] sprite;

    void Awake()
    {
        // The result includes this object's own Transform, which OnDisable has to skip when it
        // restores active flags.
        childTransforms = GetComponentsInChildren<Transform>(true);
        spriteRendererList = GetComponentsInChildren<SpriteRenderer>(true);

        int length = childTransforms.Length;
        activeState = new bool[length];
        position = new Vector3[length];
        rotation = new Quaternion[length];
        scale = new Vector3[length];

        for (int i = 0; i < length; i++)
        {
            activeState[i] = childTransforms[i].gameObject.activeSelf;
            position[i] = childTransforms[i].localPosition;
            rotation[i] = childTransforms[i].localRotation;
            scale[i] = childTransforms[i].localScale;
        }

        // Objects added under the model after Awake are never tracked.
        length = spriteRendererList.Length;
        color = new Color[length];
        sprite = new Sprite[length];
        for (int i = 0; i < length; i++)
        {
            color[i] = spriteRendererList[i].color;
            sprite[i] = spriteRendererList[i].sprite;
        }
    }

    void OnDisable()
    {
        // The null checks skip restoring when Awake has not filled the snapshot.
        if (childTransforms != null)
        {
            for (int i = 0; i < childTransforms.Length; i++)
            {
                // Only changes active state that differs, so objects that match are not toggled. The
                // model's own object is left alone, since it is the one being deactivated.
                if (childTransforms[i] != transform && childTransforms[i].gameObject.activeSelf != activeState[i])
                {
                    childTransforms[i].gameObject.SetActiveCustom(activeState[i]);
                }

                // Pose is restored on the root as well, unlike the active flag.
                childTransforms[i].localPosition = position[i];
                childTransforms[i].localRotation = rotation[i];
                childTransforms[i].localScale = scale[i];
            }
        }

        if (spriteRendererList != null)
        {
            for (int i = 0; i < spriteRendererList.Length; i++)
            {
                spriteRendererList[i].color = color[i];
                spriteRendererList[i].sprite = sprite[i];
            }
        }
    }
}
