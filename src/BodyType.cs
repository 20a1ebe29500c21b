/*
 * Describes one sausage body: a skinned torso, a bone chain carrying 2D rigidbodies, colliders and
 * hinges, five pivots, and the accessory instances attached to them. initialize must run first,
 * because it caches the component arrays and rest pose that reset, updateBone, setRagdoll and
 * removePhysics index into. loadSkin loads the torso material and part prefabs from Resources for
 * this sausage's size and skin and binds them to the pivots. updateBody then snaps each accessory
 * to its pivot, and reset undoes tint, physics mode and chopped parts.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BodyType
{
	public SausageType type;
	public GameObject model;
    public SkinnedMeshRenderer renderer;
    public BodyPivot hatPivot;
	public BodyPivot headPivot;
	public BodyPivot armsPivot;
	public BodyPivot beltPivot;
	public BodyPivot legsPivot;
	public Transform[] boneTransform;
	public Transform cutTransform;
	public Transform originalCutParent;
	public List<Transform> threeSliceTransforms;
	public Animator currentHat;
	public Animator currentHead;
	public Animator currentArms;
	public Animator currentBelt;
	public Animator currentLegs;
	public GameObject bunFront;
	public GameObject bunBack;

	/// <summary>
	/// Paired by index with rbList and hjList, so rbList[i] and hjList[i] are treated as bone i's;
	/// index 0 acts as the root.
	/// </summary>
	private Joint[] boneList;
	private Transform[] transformList;
	private Rigidbody2D[] rbList;
	private Collider2D[] colList;
	private HingeJoint2D[] hjList;
	private Vector3[] jointPosition;
	/// <summary>
	/// Entry i-1 holds bone i's rest local rotation and its world distance from bone i-1, so these
	/// arrays are one shorter than boneList.
	/// </summary>
	private Quaternion[] jointRotation;
	private float[] jointDistance;

	private Mesh originalMesh;

	/// <summary>
	/// Destroyed and replaced with a new empty list on each reset.
	/// </summary>
	public List<GameObject> choppedPart;

	#region Initialization

    private GameObject obj;
    private Transform trans;

	public void initialize()
	{
		this.originalCutParent = this.cutTransform.parent;
		this.boneList = this.model.GetComponentsInChildren<Joint>(true);
		this.transformList = new Transform[boneList.Length];
		for (int i = 0; i < transformList.Length; ++i)
		{
			this.transformList[i] = this.boneList[i].transform;
		}
		this.rbList = this.model.GetComponentsInChildren<Rigidbody2D>(true);
		this.colList = this.model.GetComponentsInChildren<Collider2D>(true);
		this.hjList = this.model.GetComponentsInChildren<HingeJoint2D>(true);
		this.jointPosition = new Vector3[boneList.Length];
		// Needs at least one Joint: with none, a length of -1 makes these allocations throw
		// OverflowException.
		this.jointRotation = new Quaternion[boneList.Length - 1];
		this.jointDistance = new float[boneList.Length - 1];
		// Triggers report overlaps without collision response while the body is posed.
		for (int i = 0; i < colList.Length; ++i)
		{
			colList[i].isTrigger = true;
		}
		for (int i = 0; i < boneList.Length; ++i)
		{
			// rbList and hjList can be shorter than boneList, so each is indexed only within its
			// own length.
			if (i < rbList.Length)
			{
				this.rbList[i].gravityScale = 0f;
				// Only body 0 is kinematic; the rest stay dynamic with zero gravity and hinges
				// off.
				this.rbList[i].isKinematic = i > 0 ? false : true;
			}
			if (i < hjList.Length)
				hjList[i].enabled = false;
			this.jointPosition[i] = this.boneList[i].transform.localPosition;

			if (i > 0)
			{
				this.jointRotation[i - 1] = this.boneList[i].transform.localRotation;
				// Example: bone 0 at (0, 0, 0) and bone 1 at (0, 2, 0) give jointDistance[0] = 2.
				this.jointDistance[i - 1] = Vector3.Distance(boneList[i - 1].transform.position, boneList[i].transform.position);
			}
		}
		// Kept so reset can restore the mesh after sharedMesh is swapped.
		this.originalMesh = renderer.sharedMesh;
		// sharedMaterial is the asset itself, so tint and _Burned changes reach every renderer
		// sharing it.
		this.renderer.sharedMaterial.color = Color.white;
		this.renderer.sharedMaterial.SetFloat(StringHelper._burned, 0f);
	}

	#endregion

	#region Resetting

	public void reset()
	{
		foreach (var part in this.choppedPart)
		{
			GameObject.Destroy(part);
		}
		this.choppedPart = new List<GameObject>();

		this.renderer.sharedMesh = this.originalMesh;
		this.renderer.sharedMaterial.SetFloat(StringHelper._burned, 0f);
		this.renderer.sharedMaterial.color = Color.white;
		this.hatPivot.setColor(Color.white);
		this.headPivot.setColor(Color.white);
		this.armsPivot.setColor(Color.white);
		this.beltPivot.setColor(Color.white);
		this.legsPivot.setColor(Color.white);

		for (int i = 0; i < colList.Length; ++i)
		{
			colList[i].isTrigger = true;
		}

		for (int i = 0; i < rbList.Length; ++i)
		{
			this.rbList[i].velocity = Vector2.zero;
			this.rbList[i].angularVelocity = 0f;
			this.rbList[i].gravityScale = 0f;
			if (i < hjList.Length)
				hjList[i].enabled = false;
			this.rbList[i].isKinematic = i > 0 ? false : true;
		}

		for (int i = 0; i < boneList.Length; ++i)
		{
			boneList[i].gameObject.SetActiveCustom(true);
			boneList[i].transform.localPosition = this.jointPosition[i];
			// Bone 0 gets identity rotation because rest rotations exist only for bones 1 and up.
			boneList[i].transform.localRotation = i > 0 ? this.jointRotation[i - 1] : Quaternion.identity;
		}
		this.updateBody();
	}

	public void resetColor()
	{
		this.renderer.sharedMaterial.SetFloat(StringHelper._burned, 0f);
		this.renderer.sharedMaterial.color = Color.white;
		this.hatPivot.setColor(Color.white);
		this.headPivot.setColor(Color.white);
		this.armsPivot.setColor(Color.white);
		this.beltPivot.setColor(Color.white);
		this.legsPivot.setColor(Color.white);
	}

	public void burn()
	{
		// Every part gets a mid-grey tint and _Burned is set to 1; resetColor and reset set both
		// back.
		var burnColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		this.renderer.sharedMaterial.color = burnColor;
		this.renderer.sharedMaterial.SetFloat(StringHelper._burned, 1f);
		this.hatPivot.setColor(burnColor);
		this.headPivot.setColor(burnColor);
		this.armsPivot.setColor(burnColor);
		this.beltPivot.setColor(burnColor);
		this.legsPivot.setColor(burnColor);
	}

	#endregion

	/// <summary>
	/// Skips accessories not yet loaded; call after bones move so accessories follow their pivots.
	/// </summary>
	public void updateBody()
	{
		if (this.currentHat != null)
		{
			this.currentHat.transform.position = this.hatPivot.transform.position;
			this.currentHat.transform.up = this.hatPivot.transform.up;
		}
		if (this.currentHead != null)
		{
			this.currentHead.transform.position = this.headPivot.transform.position;
			this.currentHead.transform.up = this.headPivot.transform.up;
		}
		if (this.currentArms != null)
		{
			this.currentArms.transform.position = this.armsPivot.transform.position;
			this.currentArms.transform.up = this.armsPivot.transform.up;
		}
		if (this.currentBelt != null)
		{
			this.currentBelt.transform.position = this.beltPivot.transform.position;
			this.currentBelt.transform.up = this.beltPivot.transform.up;
		}
		if (this.currentLegs != null)
		{
			this.currentLegs.transform.position = this.legsPivot.transform.position;
			this.currentLegs.transform.up = this.legsPivot.transform.up;
		}
	}

	/// <summary>
	/// index must be at least 1, since rest data and the parent bone are read at index-1, and below
	/// boneList's length; the method does nothing while model is inactive.
	/// </summary>
	public void updateBone(int index, float angle, Vector3 direction)
	{
		if (model.activeInHierarchy)
		{
			// The axis is world forward expressed in the bone's local space, taken before its
			// rotation changes; the angle is in degrees and is applied after the rest rotation.
			var axis = this.transformList[index].InverseTransformDirection(Vector3.forward);
			var rot = Quaternion.AngleAxis(angle, axis);
			this.transformList[index].localRotation = this.jointRotation[index - 1] * rot;
			// A parent at (2, 0, 0), direction (0, 1, 0) and distance 0.5 put the bone at (2, 0.5,
			// 0); a non-unit direction scales the gap.
			this.transformList[index].position = this.transformList[index - 1].position + direction * this.jointDistance[index - 1];
		}
	}
    
	/// <summary>
	/// Each of the five parts below destroys its previous instance, instantiates the prefab from
	/// load's path, parents it to model at the local origin and keeps its Animator.
	/// </summary>
	public void loadSkin(SkinType type)
	{
        this.renderer.material = this.load<Material>(this.type, type, StringHelper.torso);
        this.renderer.sharedMaterial.color = Color.white;
        this.renderer.sharedMaterial.SetFloat(StringHelper._burned, 0f);

        if (this.currentHat != null)
            GameObject.Destroy(this.currentHat.gameObject);
        obj = Object.Instantiate(this.load<GameObject>(this.type, type, StringHelper.hat), Vector3.zero, Quaternion.identity);
        trans = obj.transform;
        trans.parent = this.model.transform;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        this.currentHat = trans.GetComponent<Animator>();

        if (this.currentHead != null)
            GameObject.Destroy(this.currentHead.gameObject);
        obj = Object.Instantiate(this.load<GameObject>(this.type, type, StringHelper.head), Vector3.zero, Quaternion.identity);
        trans = obj.transform;
        trans.parent = this.model.transform;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        this.currentHead = trans.GetComponent<Animator>();

        if (this.currentArms != null)
            GameObject.Destroy(this.currentArms.gameObject);
        obj = Object.Instantiate(this.load<GameObject>(this.type, type, StringHelper.arms), Vector3.zero, Quaternion.identity);
        trans = obj.transform;
        trans.parent = this.model.transform;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        this.currentArms = trans.GetComponent<Animator>();

        if (this.currentBelt != null)
            GameObject.Destroy(this.currentBelt.gameObject);
        obj = Object.Instantiate(this.load<GameObject>(this.type, type, StringHelper.belt), Vector3.zero, Quaternion.identity);
        trans = obj.transform;
        trans.parent = this.model.transform;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        this.currentBelt = trans.GetComponent<Animator>();

        if (this.currentLegs != null)
            GameObject.Destroy(this.currentLegs.gameObject);
        obj = Object.Instantiate(this.load<GameObject>(this.type, type, StringHelper.legs), Vector3.zero, Quaternion.identity);
        trans = obj.transform;
        trans.parent = this.model.transform;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        this.currentLegs = trans.GetComponent<Animator>();

        // Pivots are bound only once all five parts exist, so each caches the new Animator and
        // sprites.
        this.hatPivot.set(currentHat.gameObject);
        this.headPivot.set(currentHead.gameObject);
        this.armsPivot.set(currentArms.gameObject);
        this.beltPivot.set(currentBelt.gameObject);
        this.legsPivot.set(currentLegs.gameObject);

        this.updateBody();
    }

	/// <summary>
	/// true gives gravity 1, hinges on and a dynamic root, so the body falls as a ragdoll; false
	/// gives gravity 0, hinges off and a kinematic root.
	/// </summary>
	public void setRagdoll(bool enabled)
	{
		for (int i = 0; i < colList.Length; ++i)
		{
			this.colList[i].isTrigger = false;
		}

		for (int i = 0; i < rbList.Length; ++i)
		{
			this.rbList[i].gravityScale = enabled ? 1f : 0f;
			if (i < hjList.Length)
				hjList[i].enabled = enabled;
			if (i == 0)
				this.rbList[i].isKinematic = enabled ? false : true;
			else
				this.rbList[i].isKinematic = false;
		}
	}

	/// <summary>
	/// Freezes every body as kinematic and disables hinges; gravity and colliders keep their
	/// settings.
	/// </summary>
	public void removePhysics()
	{
		for (int i = 0; i < rbList.Length; ++i)
		{
			this.rbList[i].isKinematic = true;
			if (i < hjList.Length)
				this.hjList[i].enabled = false;
		}
	}

	/// <summary>
	/// Pre-order depth-first search by substring that tests container first; the first match wins,
	/// so Arm matches Arms, and null means no match.
	/// </summary>
	public GameObject findGameObjectIn(string name, GameObject container)
	{
		if (container.name.Contains(name))
		{
			return container;
		}

		foreach (Transform trans in container.transform)
		{
			var goFound = findGameObjectIn(name, trans.gameObject);
			if (goFound != null)
			{
				return goFound;
			}
		}
		return null;
	}

	/// <summary>
	/// Post-order walk that strips part and its descendants except child, whose whole subtree the
	/// recursion never enters; bodies go kinematic, and hinges and colliders are destroyed.
	/// </summary>
	public void removeStuffFromAllButChild(GameObject part, GameObject child)
	{
		foreach (Transform trans in part.transform)
		{
			if (part != child)
				removeStuffFromAllButChild(trans.gameObject, child);
		}
		if (part != child)
		{
			if (part.GetComponent<Rigidbody2D>())
				part.GetComponent<Rigidbody2D>().isKinematic = true;
			if (part.GetComponent<HingeJoint2D>())
				GameObject.Destroy(part.GetComponent<HingeJoint2D>());
			if (part.GetComponent<Collider2D>())
				GameObject.Destroy(part.GetComponent<Collider2D>());
			// Names must match exactly: the Head, Arms, Belt and Legs pivot objects hide their
			// accessories through deactivate.
			switch (part.name)
			{
				case "Head":
				case "Arms":
				case "Belt":
				case "Legs":
					part.GetComponent<BodyPivot>().deactivate();
					break;
			}
		}
	}

	/// <summary>
	/// Smoked with SkinType.Default and part _Hat loads Skins/Basic_M/Basic_M_Hat; types not listed
	/// get no size letter.
	/// </summary>
	private T load<T>(SausageType playerType, SkinType type, string part) where T : Object
	{
		var size = string.Empty;
		switch (playerType)
		{
			case SausageType.Weisswurst:
				size = StringHelper.small;
				break;
			case SausageType.Smoked:
			case SausageType.HoneyBun:
				size = StringHelper.medium;
				break;
			case SausageType.Blutwurst:
			case SausageType.FireBoots:
				size = StringHelper.large;
				break;
		}
		var resourcesPath = StringHelper.GetSkinResourceFolder(type, size, part);
		return Resources.Load<T>(resourcesPath);
	}
}
