/*
 * Defines load operations that Unity coroutines can wait on. MoveNext stays true until IsDone, and
 * Current is null, so a yielding coroutine checks again each frame. AssetBundleManager calls
 * Update on queued operations every frame and drops each one when it returns false. The simulation
 * operations finish at once, and the asset one hands back its stored object. The manifest
 * operation publishes the loaded manifest when its request completes.
 */
using UnityEngine;
using System.Collections;

public abstract class AssetBundleLoadOperation : IEnumerator
{
	public abstract bool Update ();
	public abstract bool IsDone ();
	public object Current {
		get {
			return null;
		}
	}
	public bool MoveNext() {
		return !IsDone();
	}
	public void Reset() {
	}
}

public class AssetBundleLoadLevelSimulationOperation : AssetBundleLoadOperation {

	public AssetBundleLoadLevelSimulationOperation ()
	{
	}

	public override bool Update()
	{
		return false;
	}
	
	public override bool IsDone()
	{
		return true;
	}
}

public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
	public abstract T GetAsset<T>() where T : UnityEngine.Object;
}

public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
{
	Object m_SimulatedObject;
	
	public AssetBundleLoadAssetOperationSimulation (Object simulatedObject)
	{
		m_SimulatedObject = simulatedObject;
	}

	public override T GetAsset<T> ()
	{
		// The as cast yields null when the stored object is not a T.
		return m_SimulatedObject as T;
	}
	
	public override bool Update()
	{
		return false;
	}

	public override bool IsDone()
	{
		return true;
	}

}

public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
{
    public AssetBundleLoadManifestOperation(string bundleName, string assetName, System.Type type)
        : base (bundleName, assetName, type)
    {
    }
	
	public override bool Update()
	{
        base.Update();

        // m_Request comes from the base class. Once it is done, the manifest is stored globally
        // for remapping and dependency lookups, and returning false removes this operation from
        // the manager's list.
        if (m_Request != null && m_Request.isDone)
        {
            AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
            return false;
        }

        return true;
	}
}
