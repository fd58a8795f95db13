using UnityEngine;

/// <summary>
/// A chain of linked pieces: its slaves are the transforms below this object, in hierarchy order.
/// MAUWorld stores their local positions and rotations in a MAUIncidentChain
/// ("&lt;scene&gt;_&lt;object&gt;_Chain") when leaving the scene and restores them after it loads.
/// </summary>
public class MAUChain : MonoBehaviour
{
    Transform[] GetSlaves()
    {
        Transform[] all = GetComponentsInChildren<Transform>(true);
        Transform[] slaves = new Transform[all.Length - 1];
        int index = 0;

        foreach (Transform t in all)
        {
            if (t != transform)
            {
                slaves[index++] = t;
            }
        }

        return slaves;
    }

    public MAUUtils.Vector3Serializer[] GetPositions()
    {
        Transform[] slaves = GetSlaves();
        MAUUtils.Vector3Serializer[] positions = new MAUUtils.Vector3Serializer[slaves.Length];

        for (int i = 0; i < slaves.Length; i++)
        {
            positions[i].V3 = slaves[i].localPosition;
        }

        return positions;
    }

    public MAUUtils.QuaternionSerializer[] GetRotations()
    {
        Transform[] slaves = GetSlaves();
        MAUUtils.QuaternionSerializer[] rotations = new MAUUtils.QuaternionSerializer[slaves.Length];

        for (int i = 0; i < slaves.Length; i++)
        {
            rotations[i].Q = slaves[i].localRotation;
        }

        return rotations;
    }

    /// <summary>
    /// Puts the slaves back in the stored pose. A pose stored for a different number of slaves is
    /// not applied.
    /// </summary>
    public void RestoreChain(MAUUtils.Vector3Serializer[] _vPositions, MAUUtils.QuaternionSerializer[] _vRotations)
    {
        Transform[] slaves = GetSlaves();

        if (_vPositions == null || _vRotations == null || _vPositions.Length != slaves.Length || _vRotations.Length != slaves.Length)
        {
            Debug.LogError("[MAUChain] Stored pose does not match chain " + gameObject.name);
            return;
        }

        for (int i = 0; i < slaves.Length; i++)
        {
            slaves[i].localPosition = _vPositions[i].V3;
            slaves[i].localRotation = _vRotations[i].Q;
        }
    }
}
