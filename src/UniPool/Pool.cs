using System.Collections.Generic;
using UnityEngine;


namespace UniPool
{
  /// <summary>
  /// Hands out instances of model, reusing the ones returned to it. Instances are active while handed
  /// out and inactive while in the pool.
  /// </summary>
  public class Pool<T> : PoolBase where T : PoolInstance
  {
    #region Fields

    public T model;

    // Returned instances waiting for reuse.
    private Stack<T> m_oFreeInstances;

    #endregion

    #region Virtual methods

    protected virtual void Awake ()
    {
      m_oFreeInstances = new Stack<T> ();
    }

    public override void DestroyPoolInstance (PoolInstance instance)
    {
      if (!instance.CanDestroy)
	{
	  return;
	}

      base.DestroyPoolInstance (instance);
      // An active returned instance would keep running its Update.
      instance.gameObject.SetActive (false);

      T oInstance = instance as T;
      if (oInstance != null)
	{
	  m_oFreeInstances.Push (oInstance);
	}
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reuses a returned instance, or makes a new one under the pool. Reuse resets belong in the
    /// instance's OnEnable.
    /// </summary>
    protected T CreatePoolInstance ()
    {
      T oInstance = null;
      while (oInstance == null && m_oFreeInstances.Count > 0)
	{
	  // Skips instances destroyed while they sat in the pool.
	  oInstance = m_oFreeInstances.Pop ();
	}

      if (oInstance == null)
	{
	  oInstance = Instantiate (model, transform, false);
	  oInstance.OwnerPool = this;
	}

      oInstance.PoolInstanceIsDestroyed = false;
      oInstance.gameObject.SetActive (true);
      return oInstance;
    }

    #endregion
  }
}
